/*
 * Represents the link end message, which carries a date and a time, in both directions. The
 * parsing constructor splits received text on the configured separator and fills the two templates
 * from matching tokens. The value constructor replaces both templates with new fields built around
 * the given strings, and the parameterless constructor passes it the current local date and time.
 * DoGetMessageString writes the command and both fields, and DateTimeOfCommand parses them back in
 * the configured culture.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
  class CFidelioLinkEndMessage : CFidelioBaseMessage
  {
    internal static String CommandID { get { return commandID; } }

    #region Private Fields And Properties
    private static String commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["LinkEnd"].Identifier;
    private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;
    /// <summary>
    /// Declared as the base field type but created as date and time fields. The two-argument
    /// constructor replaces them with new instances.
    /// </summary>
    private CFidelioBaseField date = new CFidelioDateField(fieldManagerElement.Fields["Date"], String.Empty);
    private CFidelioBaseField time = new CFidelioTimeField(fieldManagerElement.Fields["Time"], String.Empty);
    #endregion

    #region Constructors
    /// <summary>
    /// Costruttore
    /// Parsifica il messaggio passato come input al costruttore.
    /// Memorizza i dati in esso contenuti all'interno delle property
    /// </summary>
    /// <param name="message">Messaggio da parsificare</param>
    internal CFidelioLinkEndMessage(String message)
    {
      String[] tempElements;
      // char.Parse throws FormatException unless the configured separator is one character. Empty
      // tokens are dropped.
      tempElements = message.Split(new char[] { char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator) }, StringSplitOptions.RemoveEmptyEntries);

      // If the text is a different message type, a warning is logged and date and time stay empty.
      if (isMessageOfSelectedType(message, commandID))
      {
        for (int i = 0; i < tempElements.Length; i++)
        {
          if ((!tempElements[i].Equals(String.Empty)) && (!tempElements[i].Equals(commandID, StringComparison.InvariantCultureIgnoreCase)))
          {
            CFidelioBaseField extractedField = new CFidelioBaseField(tempElements[i]);
            // The first matching template takes the token, and a repeated date or time overwrites
            // the earlier value.
            if (extractedField.IsA(date))
            {
              this.date.Value = extractedField.Value;
            }
            else if (extractedField.IsA(time))
            {
              this.time.Value = extractedField.Value;
            }
            else if (!extractedField.FieldID.Equals(CommandID, StringComparison.InvariantCultureIgnoreCase))
            {
              CEventLogger.Instance.Warning("Unexpected Field " + extractedField.FieldProperties?.ToString() + @" into Command ""Link End""");
            }
          }
        }
      }
      else
      {
        CEventLogger.Instance.Warning(@"Expected ""Link End"" and found: " + message);
      }
    }

    internal CFidelioLinkEndMessage(String date, String time)
    {
      // New fields are built with the given values, replacing the empty ones from the field
      // initializers, rather than setting Value on the existing ones.
      this.date = new CFidelioDateField(fieldManagerElement.Fields["Date"], date);
      this.time = new CFidelioTimeField(fieldManagerElement.Fields["Time"], time);
    }

    /// <summary>
    /// The current local time is formatted with the configured date and time type formats, so
    /// DateTimeOfCommand can parse it back.
    /// </summary>
    public CFidelioLinkEndMessage() : this(DateTime.Now.ToString(CFidelioConfiguration.Instance.FieldManagerElement.Types["Date"].Format), DateTime.Now.ToString(CFidelioConfiguration.Instance.FieldManagerElement.Types["Time"].Format))
    {
    }
    #endregion

    #region CFidelioMessage Members
    /// <summary>
    /// Costruisce la stringa del messaggio senza terminatore di riga
    /// </summary>
    protected override void DoGetMessageString(StringBuilder sb)
    {
     
      // Produces the upper-cased command ID, the date and the time, each followed by the
      // separator. With "|" this gives "ID|date|time|".
      sb.Append(commandID.ToUpperInvariant());
      sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
      sb.Append(date.ToString());

      sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
      

      sb.Append(time.ToString());
      sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
    }
    #endregion
    #region Public Properties
    internal DateTime DateTimeOfCommand
    {
      get
      {
        CultureInfo currentCultureInfo = new CultureInfo(CFidelioConfiguration.Instance.CultureInfo);
        String format = date.Type.Format + time.Type.Format;

        // The date and time values are joined and parsed against the joined formats in the
        // configured culture. An empty or malformed value makes ParseExact throw FormatException.
        return DateTime.ParseExact(date.Value + time.Value, format, currentCultureInfo);
      }
    }
    #endregion
  }
}
