/*
 * Represents the link-record command as two fields, a record indicator and a field list, and
 * converts it between raw text and field objects. A message can be parsed from a
 * separator-delimited string, built from two plain values, or built from an
 * IFidelioMessageFieldListable that supplies both. DoGetMessageString then writes the upper-cased
 * command identifier followed by both fields. The field definitions and the identifier come from
 * the shared Fidelio configuration and are read once by static initialisers.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using System;
using System.Text;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    class CFidelioLinkRecordMessage : CFidelioBaseMessage
    {
        internal static string CommandID
        {
            get
            {
                return commandID;
            }
        }

        /// <summary>
        /// The identifier is looked up once per type under the configuration key "LinkRecord". Both
        /// the parser and the serialiser use it.
        /// </summary>
        static string commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["LinkRecord"].Identifier;
        static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;

        /// <summary>
        /// Both fields default to an empty string, so a message that fails to parse still
        /// serialises with empty values.
        /// </summary>
        CFidelioBaseField recordIndicator = new CFidelioBaseField(fieldManagerElement.Fields["RecordIndicator"], string.Empty);
        CFidelioBaseField fieldList = new CFidelioBaseField(fieldManagerElement.Fields["FieldList"], string.Empty);

        /// <summary>
        /// If isMessageOfSelectedType rejects the message, a warning is logged and nothing else
        /// happens. The object is still created, with both fields left at their empty defaults.
        /// </summary>
        internal CFidelioLinkRecordMessage(string message)
        {
            string[] fields = message.Split(new char[] { char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator) }, StringSplitOptions.RemoveEmptyEntries);

            if (isMessageOfSelectedType(message, CommandID))
            {
                foreach (string item in fields)
                {
                    // The command token itself is skipped, using a case-insensitive comparison.
                    if (item.Equals(string.Empty) || (item.Equals(commandID, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        continue;
                    }

                    CFidelioBaseField field = new CFidelioBaseField(item);

                    // Each token becomes a field and is matched against the known fields with IsA.
                    // If a field appears twice, the later token overwrites the earlier value.
                    if (field.IsA(recordIndicator))
                    {
                        recordIndicator.Value = field.Value;
                        continue;
                    }

                    if (field.IsA(fieldList))
                    {
                        fieldList.Value = field.Value;
                        continue;
                    }

                    // A field whose ID equals the command ID is ignored silently. Any other
                    // unknown field is logged rather than rejected.
                    if (!field.FieldID.Equals(CommandID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        CEventLogger.Instance.Warning("Unexpected Field " + field.FieldProperties?.ToString() + " into Command \"" + "Link Record" + "\"");
                    }
                }

                return;
            }
            else
            {
                CEventLogger.Instance.Warning("Expected \"Link Record\" and found: " + message);
            }
        }

        /// <summary>
        /// Replaces the default field objects instead of setting Value, so the supplied strings go
        /// through the field constructor together with their configured definitions.
        /// </summary>
        internal CFidelioLinkRecordMessage(string recordIndicator, string fieldList)
        {
            this.recordIndicator = new CFidelioBaseField(fieldManagerElement.Fields["RecordIndicator"], recordIndicator);
            this.fieldList = new CFidelioBaseField(fieldManagerElement.Fields["FieldList"], fieldList);
        }

        /// <summary>
        /// Takes both values from the supplied IFidelioMessageFieldListable, so the caller does not
        /// have to format them.
        /// </summary>
        internal CFidelioLinkRecordMessage(IFidelioMessageFieldListable messageType)
        {
            this.recordIndicator = new CFidelioBaseField(fieldManagerElement.Fields["RecordIndicator"], messageType.getRecordIndicator());
            this.fieldList = new CFidelioBaseField(fieldManagerElement.Fields["FieldList"], messageType.getFieldList());
        }


        /// <summary>
        /// The output is the upper-cased identifier followed by each field, with every part
        /// followed by the separator, including the last. With separator '|' the shape is
        /// ID|indicator|list|.
        /// </summary>
        protected override void DoGetMessageString(StringBuilder sb)
        {
            sb.Append(commandID.ToUpperInvariant());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);

            sb.Append(this.recordIndicator.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);

            sb.Append(this.fieldList.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
        }

        internal string RecordIndicator
        {
            get { return this.recordIndicator.Value; }
        }

        internal string FieldList
        {
            get { return this.fieldList.Value; }
        }
    }
}
