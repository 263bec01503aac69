/*
 * Parses an inbound guest check-in command from the PMS text into typed field objects and exposes
 * them to the rest of the interface. The string constructor splits the text on the configured
 * separator and confirms the record type. It then routes each token to the first field template it
 * matches, so a repeated field keeps its last value. getFieldList and getRecordIndicator describe
 * the record's layout from the same configuration, and DateAndTimeOfCommand combines the parsed
 * date and time. Building the message as outbound text is not supported.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using System;using System.Collections.Generic;using System.Linq;using System.Text;using System.Globalization;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
  class CFidelioGuestCheckInMessage : CFidelioBaseMessage, IFidelioMessageFieldListable
  {
    /// <summary>
    /// Resolved once from the command configuration when the type is first used and shared by every
    /// instance; the parsing constructor and getRecordIndicator both rely on it.
    /// </summary>
    private static string commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["GCheckIn"].Identifier;
    internal static string CommandID
    {
      get { return commandID; }
    }


    /// <summary>
    /// Shared lookup of field definitions; each template below takes its definition from it, so the
    /// IDs that tokens are matched against follow the configuration.
    /// </summary>
    private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;


    /// <summary>
    /// Each message gets its own set of templates that start with empty values; the parsing
    /// constructor fills them in place, and any field missing from the text stays empty.
    /// </summary>
    private CFidelioReservationNumberField reservationNumber = new CFidelioReservationNumberField(fieldManagerElement.Fields["ResNumber"],String.Empty );
    private CFidelioRoomNumberField roomNumber = new CFidelioRoomNumberField(fieldManagerElement.Fields["RoomNumber"], String.Empty);
    private CFidelioShereFlagField shareFlag = new CFidelioShereFlagField(fieldManagerElement.Fields["ShareFlag"], String.Empty);
    private CFidelioDateField date = new CFidelioDateField(fieldManagerElement.Fields["Date"], String.Empty);
    private CFidelioDateField guestArrivalDate = new CFidelioDateField(fieldManagerElement.Fields["GArrivalDate"], String.Empty);
    private CFidelioDateField guestDepartureDate = new CFidelioDateField(fieldManagerElement.Fields["GDepartureDate"], String.Empty);
    private CFidelioGuestNameField guestFirstName = new CFidelioGuestNameField(fieldManagerElement.Fields["GFirstName"], String.Empty);
    private CFidelioGuestNameField guestName = new CFidelioGuestNameField(fieldManagerElement.Fields["GName"], String.Empty);
    private CFidelioGuestTitleField guestTitle = new CFidelioGuestTitleField(fieldManagerElement.Fields["GTitle"], String.Empty);
    private CFidelioTimeField time = new CFidelioTimeField(fieldManagerElement.Fields["Time"], String.Empty);
    private CFidelioWorkstationIDField workstationID = new CFidelioWorkstationIDField(fieldManagerElement.Fields["WorkstationID"], String.Empty);
    /// <summary>
    /// Set only by the presence of the SwapFlag field ID; the value carried with that field is
    /// never read.
    /// </summary>
    private bool swapFlag = false;


    internal CFidelioGuestCheckInMessage()
    {
    }

    internal CFidelioGuestCheckInMessage( string message ) : this()
    {
      // char.Parse requires the configured separator to be exactly one character. Empty entries
      // are dropped, so two adjacent separators do not produce a blank token.
      string[] fields = message.Split(new char[] { char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator) }, StringSplitOptions.RemoveEmptyEntries);
      // On a type mismatch nothing is parsed: a warning is logged and the object is still built
      // with empty fields, so the caller gets no exception.
      if ( isMessageOfSelectedType( message, commandID ) )
      {
        foreach (string field in fields)
        {
          if (!field.Equals(String.Empty) && !field.Equals(commandID, StringComparison.InvariantCultureIgnoreCase))
          {
            // Each token is wrapped in a base field carrying its ID and value, and IsA tests it
            // against the templates in the order below; the first match wins.
            CFidelioBaseField fieldObject = new CFidelioBaseField(field);

            // Room numbers lose leading zeros, e.g. "0412" is stored as "412" and "000" as an
            // empty value; guest names go through CleanField after assignment. A token that
            // matches no template and is not the SwapFlag ID is logged and skipped rather than
            // rejected.
            if (fieldObject.IsA(reservationNumber)) reservationNumber.Value = fieldObject.Value;
            else if (fieldObject.IsA(roomNumber)) roomNumber.Value = fieldObject.Value.TrimStart(new char[] { '0' });
            else if (fieldObject.IsA(shareFlag)) shareFlag.Value = fieldObject.Value;
            else if (fieldObject.IsA(date)) date.Value = fieldObject.Value;
            else if (fieldObject.IsA(guestArrivalDate)) guestArrivalDate.Value = fieldObject.Value;
            else if (fieldObject.IsA(guestDepartureDate)) guestDepartureDate.Value = fieldObject.Value;
            else if (fieldObject.IsA(guestFirstName)) guestFirstName.Value = fieldObject.Value;
            else if (fieldObject.IsA(guestName)) { guestName.Value = fieldObject.Value; guestName.CleanField(); }
            else if (fieldObject.IsA(guestTitle)) guestTitle.Value = fieldObject.Value;
            else if (fieldObject.IsA(time)) time.Value = fieldObject.Value;
            else if (fieldObject.IsA(workstationID)) workstationID.Value = fieldObject.Value;
            else if (fieldObject.FieldID.Equals(fieldManagerElement.Fields["SwapFlag"].ID, StringComparison.InvariantCultureIgnoreCase))  swapFlag = true;
            else if (!fieldObject.FieldID.Equals(CommandID, StringComparison.InvariantCultureIgnoreCase)) CEventLogger.Instance.Warning("Unexpected Field " + fieldObject.FieldProperties + " into \"Guest Check In\" Command");
          }
        }
      }
      else
      {
        CEventLogger.Instance.Warning("Expected \"Guest Check In\" and found: " + message);
      }      
    }

    /// <summary>
    /// Concatenates the field IDs with no separator, in this fixed order, and ends with the
    /// configured SwapFlag ID.
    /// </summary>
    public string getFieldList()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(reservationNumber.FieldID);
      sb.Append(roomNumber.FieldID);
      sb.Append(shareFlag.FieldID);
      sb.Append(date.FieldID);
      sb.Append(guestArrivalDate.FieldID);
      sb.Append(guestDepartureDate.FieldID);
      sb.Append(guestFirstName.FieldID);
      sb.Append(guestName.FieldID);
      sb.Append(guestTitle.FieldID);
      sb.Append(time.FieldID);
      sb.Append(workstationID.FieldID);
      sb.Append(fieldManagerElement.Fields["SwapFlag"].ID);

      return sb.ToString();
    }

    public string getRecordIndicator()
    {
      return commandID;
    }

    internal CFidelioReservationNumberField ReservationNumber
    {
      get { return reservationNumber; }
    }

    internal CFidelioRoomNumberField RoomNumber
    {
      get { return roomNumber; }
    }


    internal bool ShareFlagBool
    {
      get 
      {
        return shareFlag.GetShareFlagBool();
      }
    }


    internal DateTime DateAndTimeOfCommand
    {
      get
      {
        DateTime returnValue=new DateTime();
        CultureInfo culture = new CultureInfo(CFidelioConfiguration.Instance.CultureInfo);
        // If either the date or the time is empty, the local current time is returned in place of
        // a parsed value. Otherwise values and formats are joined in the same order, date then
        // time, and ParseExact with the configured culture throws FormatException if the text does
        // not fit. A new culture object is built on every read.
        if (date.Value.Equals(String.Empty) || time.Value.Equals(String.Empty))
        {
          returnValue = DateTime.Now;
        }
        else
        {
          string fidelioFormatString = date.Type.Format + time.Type.Format;
          returnValue = DateTime.ParseExact(date.Value + time.Value, fidelioFormatString, culture);
        }
        return returnValue;
      }
    }


    internal CFidelioTimeField Time
    {
      get { return time; }
    }

    internal CFidelioDateField GuestArrivalDate
    {
      get { return guestArrivalDate; }
    }

    internal CFidelioDateField GuestDepartureDate
    {
      get { return guestDepartureDate; }
    }

    internal CFidelioGuestNameField GuestFirstName
    {
      get { return guestFirstName; }
    }

    internal CFidelioGuestNameField GuestName
    {
      get { return guestName; }
    }

    internal CFidelioGuestTitleField GuestTitle
    {
      get { return guestTitle; }
    }

    internal CFidelioWorkstationIDField WorkstationID
    {
      get { return workstationID; }
    }

    internal bool SwapFlag
    {
      get { return swapFlag; }
    }
    /// <summary>
    /// Inbound-only: parsed from text and never built here.
    /// </summary>
    protected override void DoGetMessageString(StringBuilder sb)
    {
      throw new NotSupportedException();
    }
  }
}
