/*
 * Represents the link description message, which carries a date, a time, an interface family and a
 * vendor system version. It can be parsed from received text or built from values and written out.
 * The parsing constructor matches split tokens against four templates. One constructor takes all
 * four values, and the other stamps the current local date and time before chaining to it.
 * DoGetMessageString writes the command followed by the four fields in a fixed order, and
 * DateTimeOfCommand parses the stored date and time back in the configured culture.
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
  class CFidelioLinkDescriptionMessage : CFidelioBaseMessage
  {
    internal static String CommandID { get { return commandID; } }
    #region Private Fields And Properties
    private static String commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["LinkDesc"].Identifier;
    private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;
    /// <summary>
    /// These templates begin empty and hold the field definitions that IsA matches tokens against.
    /// A field the message lacks keeps String.Empty.
    /// </summary>
    private CFidelioDateField zDate = new CFidelioDateField(fieldManagerElement.Fields["Date"], String.Empty);
    private CFidelioTimeField zTime = new CFidelioTimeField(fieldManagerElement.Fields["Time"], String.Empty);
    private CFidelioBaseField zInterfaceFamily = new CFidelioBaseField(fieldManagerElement.Fields["InterfaceFamily"], String.Empty);
    private CFidelioBaseField zVendorSystemVersion = new CFidelioBaseField(fieldManagerElement.Fields["VendorSystemVersion"], String.Empty);
    #endregion

    #region Constructors
    /// <summary>
    /// Costruttore
    /// Parsifica il messaggio passato come input al costruttore.
    /// Memorizza i dati in esso contenuti all'interno delle property
    /// </summary>
    /// <param name="message">Messaggio da parsificare</param>
    internal CFidelioLinkDescriptionMessage(String message)
    {
      String[] tempElements;
      // The configured separator must be exactly one character, or char.Parse throws
      // FormatException. Empty tokens are removed.
      tempElements = message.Split(new char[] { char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator) }, StringSplitOptions.RemoveEmptyEntries);

      // If the text is not a link description, a warning is logged and the four values stay empty.
      if (isMessageOfSelectedType(message, commandID))
      {
        for (int i = 0; i < tempElements.Length; i++)
        {
          // Tokens equal to the command identifier, in any case, are skipped.
          if ((!tempElements[i].Equals(String.Empty)) && (!tempElements[i].Equals(commandID, StringComparison.InvariantCultureIgnoreCase)))
          {
            CFidelioBaseField extractedField = new CFidelioBaseField(tempElements[i]);
            // Only the first matching template takes the token, and a repeated field overwrites
            // the earlier value.
            if (extractedField.IsA(zDate))
            {
              this.zDate.Value = extractedField.Value;
            }
            else if (extractedField.IsA(zTime))
            {
              this.zTime.Value = extractedField.Value;
            }
            else if (extractedField.IsA(zInterfaceFamily))
            {
              this.zInterfaceFamily.Value = extractedField.Value;
            }
            else if (extractedField.IsA(zVendorSystemVersion))
            {
              this.zVendorSystemVersion.Value = extractedField.Value;
            }
            else if (!extractedField.FieldID.Equals(CommandID, StringComparison.InvariantCultureIgnoreCase))
            {
              CEventLogger.Instance.Warning("Unexpected Field " + extractedField.FieldProperties?.ToString() + @" into Command ""Link Description""");
            }
          }
        }
      }
      else
      {
        CEventLogger.Instance.Warning(@"Expected ""Link Description"" and found: " + message);
      }
    }

    /// <summary>
    /// Values are stored as given, without validation, and are written out unchanged by
    /// DoGetMessageString.
    /// </summary>
    internal CFidelioLinkDescriptionMessage(String date, String time, String interfaceFamily, String vendorSystemVersion)
    {
      this.zDate.Value = date;
      this.zTime.Value = time;
      this.zInterfaceFamily.Value = interfaceFamily;
      this.zVendorSystemVersion.Value = vendorSystemVersion;
    }

    /// <summary>
    /// The date and time are taken from the local clock using the configured date and time type
    /// formats, so the output is consistent with what DateTimeOfCommand parses.
    /// </summary>
    internal CFidelioLinkDescriptionMessage(String interfaceFamily, String vendorSystemVersion) : this(DateTime.Now.ToString(CFidelioConfiguration.Instance.FieldManagerElement.Types["Date"].Format), DateTime.Now.ToString(CFidelioConfiguration.Instance.FieldManagerElement.Types["Time"].Format), interfaceFamily, vendorSystemVersion)
    {
    }

    #endregion
    #region CFidelioMessage Members
    /// <summary>
    /// Costruisce la stringa del messaggio senza terminatore di riga
    /// </summary>
    protected override void DoGetMessageString(StringBuilder sb)
    {
      // Output order is command ID in upper case, then date, time, interface family and vendor
      // system version. Each element is followed by the separator, including the last one.
      sb.Append(commandID.ToUpperInvariant());
      sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
      sb.Append(zDate.ToString());
      sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
      sb.Append(zTime.ToString());
      sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
      sb.Append(zInterfaceFamily.ToString());
      sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
      sb.Append(zVendorSystemVersion.ToString());
      sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
    }
    #endregion

    #region Public Properties
    internal DateTime DateTimeOfCommand
    {
      get
      {
        CultureInfo currentCultureInfo = new CultureInfo(CFidelioConfiguration.Instance.CultureInfo);
        String format = zDate.Type.Format + zTime.Type.Format;
        // The date and time values and their formats are joined date first and parsed with
        // ParseExact. There is no fallback, so an empty or malformed value throws FormatException.
        return DateTime.ParseExact((zDate.Value + zTime.Value), format, currentCultureInfo);
      }
    }
    /// <summary>
    /// These return the raw stored strings, which are String.Empty when the field was absent.
    /// </summary>
    internal String InterfaceFamily { get { return zInterfaceFamily.Value; } }
    internal String VendorSystemVersion { get { return zVendorSystemVersion.Value; } }
    #endregion
  }
}
