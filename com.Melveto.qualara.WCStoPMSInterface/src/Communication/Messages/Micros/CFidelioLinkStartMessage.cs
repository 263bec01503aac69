/*
 * Represents the link-start command, which carries a date field and a time field, and converts it
 * between raw text and field objects. A message can be parsed from a separator-delimited string,
 * built from two preformatted strings, or built from the current local time using the configured
 * Date and Time formats. DoGetMessageString writes the upper-cased identifier and both fields, and
 * DateTimeOfCommand joins the two values back into one DateTime.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using System;
using System.Globalization;
using System.Text;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    class CFidelioLinkStartMessage : CFidelioBaseMessage
    {
        internal static string CommandID
        {
            get
            {
                return commandID;
            }
        }

        static string commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["LinkStart"].Identifier;
        static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;

        /// <summary>
        /// Unlike the link-record fields, these default to null. A rejected message, or one that
        /// lacks either field, therefore keeps null for that value.
        /// </summary>
        CFidelioBaseField date = new CFidelioBaseField(fieldManagerElement.Fields["Date"], null);
        CFidelioBaseField time = new CFidelioBaseField(fieldManagerElement.Fields["Time"], null);

        /// <summary>
        /// Uses the same parsing scheme as the link-record message. A rejected message is only
        /// logged and leaves both fields null; accepted tokens are matched with IsA, later
        /// duplicates overwrite earlier values, and unknown fields are logged.
        /// </summary>
        internal CFidelioLinkStartMessage(string message)
        {
            string[] fields = message.Split(new char[] { char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator) }, StringSplitOptions.RemoveEmptyEntries);

            if (isMessageOfSelectedType(message, CommandID))
            {
                foreach (string item in fields)
                {
                    if (item.Equals(string.Empty) || (item.Equals(commandID, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        continue;
                    }

                    CFidelioBaseField field = new CFidelioBaseField(item);

                    if (field.IsA(date))
                    {
                        date.Value = field.Value;
                        continue;
                    }

                    if (field.IsA(time))
                    {
                        time.Value = field.Value;
                        continue;
                    }

                    if (!field.FieldID.Equals(CommandID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        CEventLogger.Instance.Warning("Unexpected Field " + field.FieldProperties?.ToString() + " into Command \"" + "Link Start" + "\"");
                    }
                }

                return;
            }
            else
            {
                CEventLogger.Instance.Warning("Expected \"Link Start\" and found: " + message);
            }
        }

        internal CFidelioLinkStartMessage(string date, string time)
        {
            this.date = new CFidelioBaseField(fieldManagerElement.Fields["Date"], date);
            this.time = new CFidelioBaseField(fieldManagerElement.Fields["Time"], time);
        }

        /// <summary>
        /// Formats DateTime.Now with the configured Date and Time type formats, so the text has the
        /// shape that DateTimeOfCommand later parses.
        /// </summary>
        internal CFidelioLinkStartMessage() : this(DateTime.Now.ToString(CFidelioConfiguration.Instance.FieldManagerElement.Types["Date"].Format), DateTime.Now.ToString(CFidelioConfiguration.Instance.FieldManagerElement.Types["Time"].Format))
        {
        }

        /// <summary>
        /// Writes the identifier, then the date, then the time, each followed by the separator, in
        /// the same shape as the link-record output.
        /// </summary>
        protected override void DoGetMessageString(StringBuilder sb)
        {
            sb.Append(commandID.ToUpperInvariant());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);

            sb.Append(this.date.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);

            sb.Append(this.time.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
        }

        internal DateTime DateTimeOfCommand
        {
            get
            {
                // Joins both values and both formats, so each value must exactly fill its own
                // format; for example, formats yyMMdd and HHmmss combine into the pattern
                // yyMMddHHmmss. A new CultureInfo is built from the configured name on every read.
                // Text that does not match the combined pattern makes ParseExact throw a
                // FormatException.
                CultureInfo culture = new CultureInfo(CFidelioConfiguration.Instance.CultureInfo);
                string format = date.Type.Format + time.Type.Format;
                return DateTime.ParseExact(date.Value + time.Value, format, culture);
            }
        }
    }
}
