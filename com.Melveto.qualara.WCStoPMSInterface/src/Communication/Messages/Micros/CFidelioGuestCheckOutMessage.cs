/*
 * Parses an inbound guest check-out command into typed fields for reservation, room, share flag,
 * date, time, workstation and swap flag. All parsing happens in the string constructor, which
 * checks the record type, splits on the configured separator and assigns each token to the first
 * matching field template. Later duplicates overwrite earlier ones. The other members read back
 * the parsed values or describe the record layout from configuration, and text output is not
 * supported.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using System;using System.Collections.Generic;using System.Linq;using System.Text;using System.Globalization;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
  class CFidelioGuestCheckOutMessage : CFidelioBaseMessage, IFidelioMessageFieldListable
  {
    /// <summary>
    /// Looked up from configuration once per type and shared by all instances.
    /// </summary>
    private static string commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["GCheckOut"].Identifier;
    internal static string CommandID
    {
      get { return commandID; }
    }


    private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;


    /// <summary>
    /// Templates start empty on every instance, and fields absent from the text stay empty after
    /// parsing.
    /// </summary>
    private CFidelioReservationNumberField reservationNumber = new CFidelioReservationNumberField(fieldManagerElement.Fields["ResNumber"], String.Empty);
    private CFidelioRoomNumberField roomNumber = new CFidelioRoomNumberField(fieldManagerElement.Fields["RoomNumber"], String.Empty);
    private CFidelioShereFlagField shareFlag = new CFidelioShereFlagField(fieldManagerElement.Fields["ShareFlag"], String.Empty);
    private CFidelioDateField date = new CFidelioDateField(fieldManagerElement.Fields["Date"], String.Empty);
    private CFidelioTimeField time = new CFidelioTimeField(fieldManagerElement.Fields["Time"], String.Empty);
    private CFidelioWorkstationIDField workstationID = new CFidelioWorkstationIDField(fieldManagerElement.Fields["WorkstationID"], String.Empty);
    /// <summary>
    /// True only when a SwapFlag field ID appears in the text, whatever value it carries.
    /// </summary>
    private bool swapFlag = false;		


    internal CFidelioGuestCheckOutMessage()
    {
    }

    internal CFidelioGuestCheckOutMessage(string message) : this()
    {
      // The configured separator must be a single character for char.Parse, and empty tokens are
      // discarded.
      string[] fields = message.Split(new char[] { char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator) }, StringSplitOptions.RemoveEmptyEntries);
      // Text of another record type is only logged as a warning, which leaves all fields empty.
      if (isMessageOfSelectedType(message, commandID))
      {
        foreach (string field in fields)
        {
          if (!field.Equals(String.Empty) && !field.Equals(commandID, StringComparison.InvariantCultureIgnoreCase))
          {
            CFidelioBaseField fieldObject = new CFidelioBaseField(field);

            // The first matching template wins. Room numbers drop leading zeros, so "0207" becomes
            // "207". Unknown field IDs are logged, not rejected.
            if (fieldObject.IsA(reservationNumber)) reservationNumber.Value = fieldObject.Value;
            else if (fieldObject.IsA(roomNumber)) roomNumber.Value = fieldObject.Value.TrimStart(new char[] { '0' });
            else if (fieldObject.IsA(shareFlag)) shareFlag.Value = fieldObject.Value;
            else if (fieldObject.IsA(date)) date.Value = fieldObject.Value;
            else if (fieldObject.IsA(time)) time.Value = fieldObject.Value;
            else if (fieldObject.IsA(workstationID)) workstationID.Value = fieldObject.Value;
            else if (fieldObject.FieldID.Equals(fieldManagerElement.Fields["SwapFlag"].ID, StringComparison.InvariantCultureIgnoreCase)) swapFlag = true;
            else if (!fieldObject.FieldID.Equals(CommandID, StringComparison.InvariantCultureIgnoreCase)) CEventLogger.Instance.Warning("Unexpected Field " + fieldObject.FieldProperties + " into Command \"Guest Check Out\"");
          }
        }
      }
      else
      {
        CEventLogger.Instance.Warning("Expected \"Guest Check Out\" and found: " + message);
      }
    }

    /// <summary>
    /// Field IDs are concatenated without separators in the fixed order below, with the SwapFlag ID
    /// last.
    /// </summary>
    public string getFieldList()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(reservationNumber.FieldID);
      sb.Append(roomNumber.FieldID);
      sb.Append(shareFlag.FieldID);
      sb.Append(date.FieldID);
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
        // Falls back to the local current time when the date or the time was missing. Otherwise
        // the joined date-then-time text must match the joined formats in the configured culture,
        // or ParseExact throws.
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
