/*
 * Parses an inbound guest information change command, which may carry two room numbers, into typed
 * fields and reports whether it is a room move. The string constructor checks the record type,
 * splits the text on the configured separator and assigns each token to the first matching
 * template. Both share flags are built from the same ShareFlag configuration entry. So the
 * constructor assigns each ShareFlag token to the destination or the old room by tracking which
 * room numbers and flags it has already seen. IsRoomMove and the flag properties read the result,
 * and text output is not supported.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using System;using System.Collections.Generic;using System.Linq;using System.Text;using System.Globalization;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
  class CFidelioGuestInfoChangeMessage : CFidelioBaseMessage, IFidelioMessageFieldListable, IFidelioRoomMovableMessage
  {
    private static string commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["GInfoChange"].Identifier;
    internal static string CommandID
    {
      get { return commandID; }
    }


    private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;


    private CFidelioReservationNumberField reservationNumber = new CFidelioReservationNumberField(fieldManagerElement.Fields["ResNumber"], String.Empty);
    /// <summary>
    /// The destination room uses the plain RoomNumber definition, while the previous room has its
    /// own OldRoomNumber definition below.
    /// </summary>
    private CFidelioRoomNumberField destinationRoomNumber = new CFidelioRoomNumberField(fieldManagerElement.Fields["RoomNumber"], String.Empty);
    private CFidelioShereFlagField destinationRoomShareFlag = new CFidelioShereFlagField(fieldManagerElement.Fields["ShareFlag"], String.Empty);
    private CFidelioDateField date = new CFidelioDateField(fieldManagerElement.Fields["Date"], String.Empty);
    private CFidelioTimeField time = new CFidelioTimeField(fieldManagerElement.Fields["Time"], String.Empty);
    private CFidelioDateField guestArrivalDate = new CFidelioDateField(fieldManagerElement.Fields["GArrivalDate"], String.Empty);
    private CFidelioDateField guestDepartureDate = new CFidelioDateField(fieldManagerElement.Fields["GDepartureDate"], String.Empty);
    private CFidelioGuestNameField guestFirstName = new CFidelioGuestNameField(fieldManagerElement.Fields["GFirstName"], String.Empty);
    private CFidelioGuestNameField guestName = new CFidelioGuestNameField(fieldManagerElement.Fields["GName"], String.Empty);
    private CFidelioGuestTitleField guestTitle = new CFidelioGuestTitleField(fieldManagerElement.Fields["GTitle"], String.Empty);
    private CFidelioRoomNumberField oldRoomNumber = new CFidelioRoomNumberField(fieldManagerElement.Fields["OldRoomNumber"], String.Empty);
    /// <summary>
    /// Built from the same ShareFlag definition as destinationRoomShareFlag, so the IsA chain
    /// always matches the destination template first; only the ordering logic in the constructor
    /// fills this field.
    /// </summary>
    private CFidelioShereFlagField oldRoomShareFlag = new CFidelioShereFlagField(fieldManagerElement.Fields["ShareFlag"], String.Empty);
    private CFidelioWorkstationIDField workstationID = new CFidelioWorkstationIDField(fieldManagerElement.Fields["WorkstationID"], String.Empty);


    internal CFidelioGuestInfoChangeMessage()
    {
    }



    internal CFidelioGuestInfoChangeMessage(string message) : this()
    {
      // Needs a one-character separator, and empty tokens are dropped.
      string[] fields = message.Split(new char[] { char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator) }, StringSplitOptions.RemoveEmptyEntries);
      // For any other record type a warning is logged and every field stays empty.
      if (isMessageOfSelectedType(message, commandID))
      {
        // Points at the share flag of whichever room number arrived first. When both rooms are
        // known and neither flag is set yet, the next ShareFlag token goes to that room.
        CFidelioBaseField shareFirstFieldToInitialize = null;
        foreach (string field in fields)
        {
          if (!field.Equals(String.Empty) && !field.Equals(commandID, StringComparison.InvariantCultureIgnoreCase))
          {
            CFidelioBaseField fieldObject = new CFidelioBaseField(field);            
            // The first matching template wins; room numbers drop leading zeros, e.g. "0305"
            // becomes "305".
            if (fieldObject.IsA(reservationNumber)) reservationNumber.Value = fieldObject.Value;
            else if (fieldObject.IsA(destinationRoomNumber))
            {
              destinationRoomNumber.Value = fieldObject.Value.TrimStart(new char[] { '0' });
              // Set only if no room number was seen before, so the first room number to arrive
              // decides.
              if (shareFirstFieldToInitialize == null) shareFirstFieldToInitialize = destinationRoomShareFlag;
            }
            else if (fieldObject.IsA(destinationRoomShareFlag)) 
            {
              // Places a ShareFlag token, whose value also loses leading zeros, so "0" is stored
              // as an empty value. With no destination room yet, the token goes to the old room's
              // flag if an old room was seen, and otherwise to the destination flag. With only the
              // destination room known, it fills the destination flag first and the old flag
              // second.
              if (destinationRoomNumber.isEmpty())
              {
                if (oldRoomNumber.isEmpty())
                  destinationRoomShareFlag.Value = fieldObject.Value.TrimStart(new char[] { '0' });
                else
                  oldRoomShareFlag.Value = fieldObject.Value.TrimStart(new char[] { '0' });
              }
              else
              {
                if (oldRoomNumber.isEmpty())
                {
                  if (destinationRoomShareFlag.isEmpty())
                    destinationRoomShareFlag.Value = fieldObject.Value.TrimStart(new char[] { '0' });
                  else
                    oldRoomShareFlag.Value = fieldObject.Value.TrimStart(new char[] { '0' });
                }
                else
                {
                  // With both rooms known, the token goes to the room seen first if neither flag
                  // is set, and after that to whichever flag is still empty. E.g. tokens
                  // RoomNumber, OldRoomNumber, ShareFlag, ShareFlag give the first flag to the
                  // destination and the second to the old room; with OldRoomNumber first, the
                  // order is reversed.
                  if (destinationRoomShareFlag.isEmpty())
                  {
                    if (oldRoomShareFlag.isEmpty())
                    {
                      shareFirstFieldToInitialize.Value = fieldObject.Value.TrimStart(new char[] { '0' });
                      shareFirstFieldToInitialize = null;
                    }
                    else
                      destinationRoomShareFlag.Value = fieldObject.Value.TrimStart(new char[] { '0' });
                  }
                  else
                  {
                    // A third ShareFlag after both flags are set aborts parsing with
                    // IncorrectCommandWCSException, unlike unknown fields, which are only logged.
                    if (oldRoomShareFlag.isEmpty())
                      oldRoomShareFlag.Value = fieldObject.Value.TrimStart(new char[] { '0' });
                    else
                      throw new IncorrectCommandWCSException("Share Flag Fields Just Initialized");
                  }
                }
              }
            }
            else if (fieldObject.IsA(date)) date.Value = fieldObject.Value;
            else if (fieldObject.IsA(time)) time.Value = fieldObject.Value;
            else if (fieldObject.IsA(guestArrivalDate)) guestArrivalDate.Value = fieldObject.Value;
            else if (fieldObject.IsA(guestDepartureDate)) guestDepartureDate.Value = fieldObject.Value;
            else if (fieldObject.IsA(guestFirstName)) guestFirstName.Value = fieldObject.Value;
            else if (fieldObject.IsA(guestName)) { guestName.Value = fieldObject.Value; guestName.CleanField(); }
            else if (fieldObject.IsA(guestTitle)) guestTitle.Value = fieldObject.Value;
            else if (fieldObject.IsA(oldRoomNumber))
            {
              oldRoomNumber.Value = fieldObject.Value.TrimStart(new char[] { '0' });
              // As with the destination room, this records the old room's flag as the first to
              // fill only if no room number came earlier.
              if (shareFirstFieldToInitialize == null) shareFirstFieldToInitialize = oldRoomShareFlag;
            }
            else if (fieldObject.IsA(workstationID)) workstationID.Value = fieldObject.Value;          
            else if (!fieldObject.FieldID.Equals(CommandID, StringComparison.InvariantCultureIgnoreCase)) CEventLogger.Instance.Warning("Unexpected Field " + fieldObject.FieldProperties + " into Command \"Guest Info Change\"");
          }
        }
      }
      else
      {
        CEventLogger.Instance.Warning("Expected \"Guest Info Change\" and found: " + message);
      }
    }


    /// <summary>
    /// Concatenates the IDs in a fixed order. The ShareFlag ID appears once even though the message
    /// holds two share flags, and no SwapFlag ID is listed.
    /// </summary>
    public string getFieldList()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(reservationNumber.FieldID);
      sb.Append(destinationRoomNumber.FieldID);
      sb.Append(destinationRoomShareFlag.FieldID);            
      sb.Append(date.FieldID);
      sb.Append(time.FieldID);
      sb.Append(guestArrivalDate.FieldID);
      sb.Append(guestDepartureDate.FieldID);
      sb.Append(guestFirstName.FieldID);
      sb.Append(guestName.FieldID);
      sb.Append(guestTitle.FieldID);
      sb.Append(oldRoomNumber.FieldID);
      sb.Append(workstationID.FieldID);

      return sb.ToString();
    }

    public string getRecordIndicator()
    {
      return commandID;
    }

    internal CFidelioBaseField ReservationNumber
    {
      get { return reservationNumber; }
    }

    internal CFidelioBaseField DestinationRoomNumber
    {
      get { return destinationRoomNumber; }
    }

    internal CFidelioBaseField ShareFlagDestinationRoom
    {
      get { return destinationRoomShareFlag; }
    }



    internal DateTime DateAndTimeOfCommand
    {
      get
      {
        DateTime returnValue=new DateTime();
        CultureInfo culture = new CultureInfo(CFidelioConfiguration.Instance.CultureInfo);
        // A missing date or time yields the local current time. Otherwise the date and time text
        // are parsed against their joined formats in the configured culture, and ParseExact throws
        // FormatException on a mismatch.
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

    internal CFidelioBaseField OldRoomNumber
    {
      get { return oldRoomNumber; }
    }

    internal CFidelioWorkstationIDField WorkstationID
    {
      get { return workstationID; }
    }

    internal bool DestinationRoomShareFlagBool
    {
      get
      {
        return destinationRoomShareFlag.GetShareFlagBool();
      }
    }

    internal bool OldRoomShareFlagBool
    {
      get
      {
        return oldRoomShareFlag.GetShareFlagBool();
      }
    }


    public bool IsRoomMove()
    {
      // True only when an old room number was received and Equals reports that it differs from the
      // destination field; a message without OldRoomNumber is never a move.
      return !oldRoomNumber.isEmpty() && !oldRoomNumber.Equals(destinationRoomNumber);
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
