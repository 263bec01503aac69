/*
 * Decodes an incoming key read request from its text form and exposes the values it carries. The
 * constructor splits the raw message on the configured field separator and wraps each piece as a
 * generic field. Each piece is matched against four template fields (date, time, key coder and
 * workstation ID), and a matching value is copied into that template. Callers then read the values
 * through the properties. The class is parse-only, so DoGetMessageString throws. The command ID
 * and field manager come from the configuration singleton when the class is first used, so
 * configuration must already be loaded by then.
 */
using System;
using System.Globalization;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
  internal class CFidelioKeyReadRequestMessage : CFidelioBaseMessage,IFidelioMessageFieldListable
  {
    internal static String CommandID { get { return commandID; } }
    #region Private Fields And Properties
    /// <summary>
    /// Read once for the type, from the "KeyRead" command entry. The parser skips tokens equal to
    /// it, and getRecordIndicator returns it.
    /// </summary>
    private static String commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["KeyRead"].Identifier;
    private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;
    /// <summary>
    /// Each template starts with an empty value and carries the field definition that IsA matches
    /// against. A field absent from the message keeps String.Empty.
    /// </summary>
    private CFidelioDateField date = new CFidelioDateField(fieldManagerElement.Fields["Date"], String.Empty);
    private CFidelioTimeField time = new CFidelioTimeField(fieldManagerElement.Fields["Time"], String.Empty);
    private CFidelioKeyCoderField keyCoder = new CFidelioKeyCoderField(fieldManagerElement.Fields["KeyCoder"], String.Empty);
    private CFidelioWorkstationIDField workstationID = new CFidelioWorkstationIDField(fieldManagerElement.Fields["WorkstationID"], String.Empty);
    #endregion
    #region Constructors
    /// <summary>
    /// Costruttore
    /// Parsifica il messaggio passato come input al costruttore.
    /// Memorizza i dati in esso contenuti all'interno delle property
    /// </summary>
    /// <param name="message">Messaggio da parsificare</param>
    internal CFidelioKeyReadRequestMessage(String message) : this()
    {
      String[] tempElements;
      // char.Parse throws FormatException unless the configured separator is exactly one
      // character. Empty entries from doubled or trailing separators are dropped.
      tempElements = message.Split(new char[] { char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator) }, StringSplitOptions.RemoveEmptyEntries);

      // If the message is not a key read, only a warning is logged and every field stays empty, so
      // the caller still gets an object rather than an exception.
      if (isMessageOfSelectedType(message, commandID))
      {
        for (int i = 0; i < tempElements.Length; i++)
        {
          // The bare command identifier is skipped as a token, compared case-insensitively.
          if ((!tempElements[i].Equals(String.Empty)) && (!tempElements[i].Equals(commandID, StringComparison.InvariantCultureIgnoreCase)))
          {
            CFidelioBaseField extractedField = new CFidelioBaseField(tempElements[i]);
            // The first template that matches wins. If the same field appears twice, the later
            // occurrence overwrites the earlier value.
            if (extractedField.IsA(date))
            {
              this.date.Value = extractedField.Value;
            }
            else if (extractedField.IsA(time))
            {
              this.time.Value = extractedField.Value;
            }
            else if (extractedField.IsA(keyCoder))
            {
              this.keyCoder.Value = extractedField.Value;
            }
            else if (extractedField.IsA(workstationID))
            {
              this.workstationID.Value = extractedField.Value;
            }
            else if (!extractedField.FieldID.Equals(CommandID, StringComparison.InvariantCultureIgnoreCase))
            {
              // A token matching no template is logged and otherwise ignored, and parsing
              // continues with the next token.
              CEventLogger.Instance.Warning("Unexpected Field into Command" + extractedField.FieldProperties?.ToString());
            }
          }
        }
      }
      else
      {
        CEventLogger.Instance.Warning(@"Expected ""Key Read"" and found: " + message);
      }
    }

    internal CFidelioKeyReadRequestMessage()
    {
    }
    #endregion
    #region IFidelioMessageFieldListable Members
    String IFidelioMessageFieldListable.getFieldList()
    {
      // This record declares no field list, so an empty string is returned.
      return new StringBuilder().ToString();
    }
    String IFidelioMessageFieldListable.getRecordIndicator()
    {
      return commandID;
    }
    #endregion
    #region CFidelioMessage Members
    protected override void DoGetMessageString(StringBuilder sb)
    {
      // Key read requests are only decoded here, and turning one back into a string is rejected.
      throw new NotSupportedException();
    }
    #endregion
    #region Public Properties
    internal CFidelioKeyCoderField KeyCoder { get { return keyCoder; } }
    internal CFidelioWorkstationIDField WorkstationID { get { return workstationID; } }
    internal DateTime DateTimeOfCommand
    {
      get
      {
        CultureInfo currentCultureInfo = new CultureInfo(CFidelioConfiguration.Instance.CultureInfo);
        String format = date.Type.Format + time.Type.Format;
        // The date and time values are joined, their formats are joined in the same order, and the
        // result is parsed in the configured culture. For example, a six-character date and a
        // six-character time form one twelve-character string against a twelve-character format.
        // An empty or malformed value makes ParseExact throw FormatException, because this
        // property has no fallback.
        return DateTime.ParseExact(date.Value + time.Value, format, currentCultureInfo);
      }
    }
    #endregion
  }
}
