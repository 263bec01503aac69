/*
 * Represents the link-alive message in both directions. It can be parsed from text received on the
 * link, or built with a date and time and turned into text. The parsing constructor fills the date
 * and time templates from matching tokens. The other constructors set the values directly, the
 * parameterless one using the current local time in the configured formats. DoGetMessageString
 * writes the command and both fields with the configured separator.
 */
using System;
using System.Linq;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
  class CFidelioLinkAliveMessage : CFidelioBaseMessage
  {
    public static String CommandID { get { return commandID; } }

    #region Private Fields And Properties
    /// <summary>
    /// Read once for the type from the "LinkAlive" command entry. It is both the skipped token when
    /// parsing and the first element when building.
    /// </summary>
    private static String commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["LinkAlive"].Identifier;
    private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;
    private CFidelioDateField date = new CFidelioDateField(fieldManagerElement.Fields["Date"], String.Empty);
    private CFidelioTimeField time = new CFidelioTimeField(fieldManagerElement.Fields["Time"], String.Empty);
    #endregion

    #region Constructors
    /// <summary>
    /// Costruttore
    /// Parsifica il messaggio passato come input al costruttore.
    /// Memorizza i dati in esso contenuti all'interno delle property
    /// </summary>
    /// <param name="message">Messaggio da parsificare</param>
    internal CFidelioLinkAliveMessage(String message)
    {
      String[] tempElements;
      // char.Parse throws FormatException unless the configured separator is a single character.
      // Empty tokens are discarded.
      tempElements = message.Split(new char[] { char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator) }, StringSplitOptions.RemoveEmptyEntries);

      // A message of another type is only logged, and date and time stay empty.
      if (isMessageOfSelectedType(message, commandID))
      {
        for (int i = 0; i < tempElements.Length; i++)
        {
          if ((!tempElements[i].Equals(String.Empty)) && (!tempElements[i].Equals(commandID, StringComparison.InvariantCultureIgnoreCase)))
          {
            CFidelioBaseField extractedField = new CFidelioBaseField(tempElements[i]);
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
              CEventLogger.Instance.Warning("Unexpected Field " + extractedField.FieldProperties?.ToString() + @" into Command ""Link Alive""");
            }
          }
        }
      }
      else
      {
        CEventLogger.Instance.Warning(@"Expected ""Link Alive"" and found: " + message);
      }
    }

    /// <summary>
    /// The strings are stored as given, and their format is not checked here.
    /// </summary>
    internal CFidelioLinkAliveMessage(String date, String time)
    {
      this.date.Value = date;
      this.time.Value = time;
    }

    /// <summary>
    /// The date and time values are formatted with the configured date and time type formats, so
    /// they match what DateTimeOfCommand-style parsing elsewhere expects.
    /// </summary>
    public CFidelioLinkAliveMessage() : this(DateTime.Now.ToString(CFidelioConfiguration.Instance.FieldManagerElement.Types["Date"].Format), DateTime.Now.ToString(CFidelioConfiguration.Instance.FieldManagerElement.Types["Time"].Format))
    {
    }
    #endregion

    #region CFidelioMessage Members
    /// <summary>
    /// Costruisce la stringa del messaggio senza terminatore di riga
    /// </summary>
    protected override void DoGetMessageString(StringBuilder sb)
    {
      // Builds, for example, "ID|date|time|" when the separator is "|". The command ID is
      // upper-cased and the output ends with a trailing separator.
      sb.Append(commandID.ToUpperInvariant());
      sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
      sb.Append(date.ToString());
      sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
      sb.Append(time.ToString());
      sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Date and Time are exposed as the base field type, so callers see only the generic field
    /// members.
    /// </summary>
    internal CFidelioBaseField Date { get { return date; } }
    internal CFidelioBaseField Time { get { return time; } }
    #endregion
  }
}
