/*
 * Decodes an incoming key request, the message with the guest, room and key details used to encode
 * a key, into thirteen typed fields. The constructor splits the raw text on the configured
 * separator, wraps each token as a generic field and matches it against the templates in a fixed
 * order. Some values are normalised on the way in. The room number loses leading zeros and the
 * guest name is passed through CleanField. Callers read the results through the properties.
 * getFieldList and getRecordIndicator describe the record's layout, and DoGetMessageString rejects
 * serialization because the message is parse-only.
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
  internal class CFidelioKeyRequestMessage : CFidelioBaseMessage, IFidelioMessageFieldListable
  {
    internal static String CommandID { get { return commandID; } }
    #region Private Fields And Properties
    /// <summary>
    /// Read once for the type from the "KeyRequest" command entry. An entry missing from
    /// configuration fails type initialization, not a single parse.
    /// </summary>
    private static String commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["KeyRequest"].Identifier;
    private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;
    /// <summary>
    /// Every template starts with String.Empty and supplies the field definition that IsA uses. A
    /// field the message omits keeps the empty value.
    /// </summary>
    private CFidelioReservationNumberField reservationNumber = new CFidelioReservationNumberField(fieldManagerElement.Fields["ResNumber"], String.Empty);
    private CFidelioRoomNumberField roomNumber = new CFidelioRoomNumberField(fieldManagerElement.Fields["RoomNumber"], String.Empty);
    private CFidelioSuiteInfoField suiteInfo = new CFidelioSuiteInfoField(fieldManagerElement.Fields["SuiteInfo"], String.Empty);
    private CFidelioGuestNameField guestName = new CFidelioGuestNameField(fieldManagerElement.Fields["GName"], String.Empty);
    /// <summary>
    /// Arrival, departure and command dates share one field type but use separate configured
    /// definitions. IsA therefore has to tell them apart by definition, not by type.
    /// </summary>
    private CFidelioDateField guestArrivalDate = new CFidelioDateField(fieldManagerElement.Fields["GArrivalDate"], String.Empty);
    private CFidelioDateField guestDepartureDate = new CFidelioDateField(fieldManagerElement.Fields["GDepartureDate"], String.Empty);
    private CFidelioTimeField departureTime = new CFidelioTimeField(fieldManagerElement.Fields["DepartureTime"], String.Empty);
    private CFidelioKeyTypeField keyType = new CFidelioKeyTypeField(fieldManagerElement.Fields["KeyType"], String.Empty);
    private CFidelioKeyCoderField keyCoder = new CFidelioKeyCoderField(fieldManagerElement.Fields["KeyCoder"], String.Empty);
    private CFidelioKeyOptionsField keyOptions = new CFidelioKeyOptionsField(fieldManagerElement.Fields["KeyOptions"], String.Empty);
    private CFidelioDateField date = new CFidelioDateField(fieldManagerElement.Fields["Date"], String.Empty);
    private CFidelioTimeField time = new CFidelioTimeField(fieldManagerElement.Fields["Time"], String.Empty);
    private CFidelioWorkstationIDField workstationID = new CFidelioWorkstationIDField(fieldManagerElement.Fields["WorkstationID"], String.Empty);
    #endregion
    #region Constructors
    /// <summary>
    /// Costruttore
    /// Parsifica il messaggio passato come input al costruttore.
    /// Memorizza i dati in esso contenuti all'interno delle property
    /// </summary>
    /// <param name="message">Messaggio da parsificare</param>
    internal CFidelioKeyRequestMessage(String message) : this()
    {
      String[] tempElements;
      // char.Parse throws FormatException unless the configured separator is exactly one
      // character. Tokens left empty by adjacent separators are dropped by RemoveEmptyEntries.
      tempElements = message.Split(new char[] { char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator) }, StringSplitOptions.RemoveEmptyEntries);
      
      // When the check fails, only a warning is logged and every property keeps its empty value,
      // so the caller must not assume the fields were filled.
      if (isMessageOfSelectedType(message, commandID))
      {
        for (int i = 0; i < tempElements.Length; i++)
        {

          // The command identifier itself is not a field and is skipped case-insensitively.
          if ((!tempElements[i].Equals(String.Empty)) && (!tempElements[i].Equals(commandID, StringComparison.InvariantCultureIgnoreCase)))
          {
            CFidelioBaseField extractedField = new CFidelioBaseField(tempElements[i]);
            // Templates are tested in declaration order and only the first match is taken. A
            // repeated field overwrites the earlier value.
            if (extractedField.IsA(reservationNumber))
            {
              this.reservationNumber.Value = extractedField.Value;
            }
            else if(extractedField.IsA(roomNumber))
            {
              // Leading zeros are removed, so "0012" becomes "12". A room number made only of
              // zeros, such as "000", becomes an empty string.
              this.roomNumber.Value = extractedField.Value.TrimStart(new char[1] { '0' });
            }
            else if (extractedField.IsA(suiteInfo))
            {
              this.suiteInfo.Value = extractedField.Value;
            }
            else if (extractedField.IsA(guestName))
            {
              this.guestName.Value = extractedField.Value;
              // The raw value is stored first, because CleanField works on the value already in
              // the field.
              this.guestName.CleanField();
            }
            else if (extractedField.IsA(guestArrivalDate))
            {
              this.guestArrivalDate.Value = extractedField.Value;
            }
            else if (extractedField.IsA(guestDepartureDate))
            {
              this.guestDepartureDate.Value = extractedField.Value;
            }
            else if (extractedField.IsA(departureTime))
            {
              this.departureTime.Value = extractedField.Value;
            }
            else if (extractedField.IsA(keyType))
            {
              this.keyType.Value = extractedField.Value;
            }
            else if (extractedField.IsA(keyCoder))
            {
              this.keyCoder.Value = extractedField.Value;
            }
            else if (extractedField.IsA(keyOptions))
            {
              this.keyOptions.Value = extractedField.Value;
            }
            else if (extractedField.IsA(date))
            {
              this.date.Value = extractedField.Value;
            }
            else if (extractedField.IsA(time))
            {
              this.time.Value = extractedField.Value;
            }
            else if (extractedField.IsA(workstationID))
            {
              this.workstationID.Value = extractedField.Value;
            }
            else if (!extractedField.FieldID.Equals(CommandID, StringComparison.InvariantCultureIgnoreCase))
            {
              // An unrecognised token is logged with its properties and skipped, and the rest of
              // the message is still parsed.
              CEventLogger.Instance.Warning("Unexpected Field " + extractedField.FieldProperties?.ToString() + @" into Command ""Key Request""");
            }
          }
        }
      }
      else
      {
        CEventLogger.Instance.Warning(@"Expected ""Key Request"" and found: " + message);
      }
    }

    internal CFidelioKeyRequestMessage()
    {
    }
    #endregion
    #region Public Properties
    internal CFidelioKeyCoderField KeyCoder { get { return keyCoder; } }
    internal CFidelioKeyTypeField Key_Type { get { return keyType; } }
    internal CFidelioRoomNumberField RoomNumber { get { return roomNumber; } }
    internal CFidelioWorkstationIDField WorkstationID { get { return workstationID; } }
    internal DateTime DateAndTimeOfCommand
    {
      get
      {
        DateTime dateAndTime = new DateTime();
        CultureInfo currentCultureInfo = new CultureInfo(CFidelioConfiguration.Instance.CultureInfo);
        if (date.Value.Equals(String.Empty) || time.Value.Equals(String.Empty))
        {
          // If either the date or the time is missing, the command is stamped with the local
          // current time rather than failing.
          dateAndTime = DateTime.Now;
        }
        else
        {
          String format = date.Type.Format + time.Type.Format;
          // Both values are present here. They are joined date first, and the date and time
          // formats are joined in the same order. A value that does not match the format still
          // makes ParseExact throw FormatException.
          dateAndTime = DateTime.ParseExact(date.Value + time.Value, format, currentCultureInfo);
        }
        return dateAndTime;
      }
    }
    internal CFidelioReservationNumberField ReservationNumber { get { return reservationNumber; } }
    internal CFidelioDateField GuestArrivalDate { get { return guestArrivalDate; } }
    internal CFidelioDateField GuestDepartureDate { get { return guestDepartureDate; } }
    internal CFidelioTimeField DepartureTime { get { return departureTime; } }
    internal CFidelioGuestNameField GuestName { get { return guestName; } }
    internal CFidelioKeyOptionsField KeyOptions { get { return keyOptions; } }
    internal CFidelioSuiteInfoField SuiteInfo { get { return suiteInfo; } }
    #endregion
    #region IFidelioMessageFieldListable Members
    /// <summary>
    /// Returns the IDs of all thirteen fields joined with no separator, in the same order as the
    /// templates are declared. Reordering the appends changes the layout this reports.
    /// </summary>
    public String getFieldList()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(reservationNumber.FieldID);
      sb.Append(roomNumber.FieldID);
      sb.Append(suiteInfo.FieldID);
      sb.Append(guestName.FieldID);
      sb.Append(guestArrivalDate.FieldID);
      sb.Append(guestDepartureDate.FieldID);
      sb.Append(departureTime.FieldID);
      sb.Append(keyType.FieldID);
      sb.Append(keyCoder.FieldID);
      sb.Append(keyOptions.FieldID);
      sb.Append(date.FieldID);
      sb.Append(time.FieldID);
      sb.Append(workstationID.FieldID);
      return sb.ToString();
    }
    /// <summary>
    /// Returns the configured command identifier, the same value the parser skips as a token.
    /// </summary>
    public String getRecordIndicator()
    {
      return commandID;
    }
    #endregion
    #region CFidelioMessage Members
    protected override void DoGetMessageString(StringBuilder sb)
    {
      // Key requests are only received. Asking for their string form throws.
      throw new NotSupportedException();
    }
    #endregion
  }
}
