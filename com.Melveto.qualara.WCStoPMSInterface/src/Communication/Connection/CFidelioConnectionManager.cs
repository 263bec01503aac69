/*
 * Turns guest and key messages from the PMS into ordered sequences of WCS commands and, for key
 * messages, builds the answer message sent back. Each handler first queries the reservation, and
 * often the rooms linked to it, then branches on whether it exists, whether it is checked in and
 * which rooms it holds, before issuing create, check-in, check-out, delete, edit and key commands.
 * The guest handlers return nothing, while the key handlers return a CFidelioKeyAnswerMessage
 * whose status and text report the outcome. Key creation is shared through
 * manageCreateAndActivateKey, which leaves a key inactive until the guest is checked in; the
 * check-in handlers later activate the tag codes already recorded for the reservation. All calls
 * go through one instance, and the time of the last key request is static state used to space
 * consecutive key requests.
 */
using System;
using System.Collections.Generic;

using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Commands;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;
using System.Threading;
using System.Linq;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection
{
    /// <summary>
    /// This class manages the requests to manipulate the Guest Rooms. It's an entry point to implement new functionalities.
    /// Here we have a series of methods to check-in/move a guest toward a Guest Room, check-out/remove a guest from a guest room
    /// and transfer a guest from a Guest Room to another one.
    /// Actually these methods are called only by the PMS interface.
    /// </summary>
    internal class CFidelioConnectionManager
    {
        private static List<IFidelioMessageFieldListable> s_sendingLinkRecordCommands = new List<IFidelioMessageFieldListable>();

        /// <summary>
        /// Passed as the trailing flag to the activate, access, check-out, room check-out,
        /// delete-key, delete-reservation and edit-reservation commands. Being a readonly false
        /// value, every such call receives false.
        /// </summary>
        private static readonly bool s_isWriteWaiting = false;
        /// <summary>
        /// Combined with OR in manageCreateAndActivateKey. Because it is false, that argument
        /// reduces to keyOption.isEmpty() alone.
        /// </summary>
        private static readonly bool s_isAddDefaultCommonAccesses = false;
        /// <summary>
        /// Time the previous key request was handled, shared by all calls through the single
        /// instance. Starting at DateTime.MinValue means the first key request never waits.
        /// </summary>
        private static DateTime s_lastKeyRequestDateTime = DateTime.MinValue;

        private const string KEY_OPTION_DEFAULT_VALUE_STR = " ";
        private const string KEY_OPTION_ACCESS_DENIED_STR = "0";
        private const string KEY_OPTION_ACCESS_LEVEL_1_STR = "1";
        private const string KEY_OPTION_ACCESS_LEVEL_2_STR = "2";
        private const string KEY_OPTION_ACCESS_LEVEL_3_STR = "3";
        private const string KEY_OPTION_ACCESS_LEVEL_4_STR = "4";
        private const string KEY_OPTION_ACCESS_LEVEL_5_STR = "5";
        private const string KEY_OPTION_ACCESS_LEVEL_6_STR = "6";
        private const string KEY_OPTION_ACCESS_LEVEL_7_STR = "7";
        private const string KEY_OPTION_ACCESS_LEVEL_8_STR = "8";
        private const string KEY_OPTION_ACCESS_LEVEL_9_STR = "9";

        /// <summary>
        /// Built once when the type is initialised. The constructor is private, so every handler
        /// runs against this one object and the static fields above.
        /// </summary>
        private static readonly CFidelioConnectionManager s_instance = new CFidelioConnectionManager();

        private CFidelioPendingKeyDataChange zPendingDataChange = new CFidelioPendingKeyDataChange();

        /// <summary>
        /// Property to use as interface for this class, it's a Singleton Pattern.
        /// </summary>
        public static CFidelioConnectionManager Instance
        {
            #region Property Implementation

            // Returns the same eagerly created object on every read.
            get { return s_instance; }

            #endregion
        }

        /// <summary>
        /// Private Constructor for this class
        /// </summary>
        private CFidelioConnectionManager()
        {
        }

        /// <summary>
        /// Activates all the keys passed in the input <c>CWCSGetReservationDataForReservationCommand</c> command.
        /// </summary>
        /// <param name="wcsGetReservationDataForReservation">The command containing the keys to activate.</param>
        private void activateKeysJustCreatedForReservation(CWCSGetReservationDataForReservationCommand wcsGetReservationDataForReservation)
        {
            // Each key of TagCodes is a tag code; the list values are not used here. The data
            // comes from a lookup made before the check-in, so only the keys recorded at that
            // moment are activated. An empty dictionary activates nothing.
            foreach (KeyValuePair<String, List<String>> keyValuePair in wcsGetReservationDataForReservation.TagCodes)
            {
                // An empty card code is passed, so the activation names the key only by its tag
                // code. The result is not checked, and a failed activation does not stop the loop.
                CWCSActivateKeyCommand activateKeyCommand = new CWCSActivateKeyCommand(String.Empty, keyValuePair.Key, s_isWriteWaiting);
                activateKeyCommand.execute();
            }
        }

        /// <summary>
        /// Creates a reservation and checks it in.
        /// </summary>
        /// <param name="checkInMessage">The check-in <c>CFidelioGuestCheckInMessage</c> message containing the reservation data.</param>
        private void createReservationAndCheckIn(CFidelioGuestCheckInMessage checkInMessage)
        {
            //it Creates Reservation
            DateTime arrivalDateTime = checkInMessage.GuestArrivalDate.GetDateTime().Add(checkInMessage.Time.GetTimeSpan());
            // The arrival time of day comes from the message's Time field, while the departure
            // time of day is the configured default. For example, a Time of 14:30 puts the arrival
            // at 14:30 on the arrival day.
            DateTime departureDateTime = checkInMessage.GuestDepartureDate.GetDateTime().Add(WCSConnectionManager.Instance.GetDefaultDepartureTime());
            // City, customer code and suite info are passed empty, so only the room, title, names,
            // dates and reservation number from the message reach the new reservation.
            CWCSCreateReservationCommand wcsCreateReservation = new CWCSCreateReservationCommand(
                checkInMessage.RoomNumber.Value,
                checkInMessage.GuestTitle.Value,
                checkInMessage.GuestFirstName.Value,
                checkInMessage.GuestName.Value,
                String.Empty,
                String.Empty,
                arrivalDateTime,
                departureDateTime,
                checkInMessage.ReservationNumber.Value,
                string.Empty);

            // Check-in is attempted only when the creation succeeded. A failed creation ends the
            // method without logging.
            if (wcsCreateReservation.execute())
            {
                // CompareTo gives zero or more when the arrival day is today or already past, so
                // such a message is checked in at once. For an arrival on a later day the result
                // is negative, and the reservation is only created.
                if (DateTime.Today.CompareTo(checkInMessage.GuestArrivalDate.GetDateTime()) >= 0)
                {
                    //it's a check-in or swap request
                    //check-in must be done only for reservation that is a check in or for a swap request
                    CWCSCheckInCommand wcsCheckIn = new CWCSCheckInCommand(
                        checkInMessage.ReservationNumber.Value,
                        string.Empty,
                        checkInMessage.GuestFirstName.Value,
                        checkInMessage.GuestName.Value,
                        string.Empty,
                        checkInMessage.RoomNumber.Value);

                    // The outcome is not checked, and no keys are activated on this path.
                    wcsCheckIn.execute();
                }
            }
        }

        /// <summary>
        /// Because a swap request has been received, this method has been implemented to manage this request.
        /// </summary>
        /// <param name="checkInMessage">The check-in <c>CFidelioGuestCheckInMessage</c> message containing the reservation data.</param>
        internal void manageIncommingGuestCheckInMessage(CFidelioGuestCheckInMessage checkInMessage)
        {
            //swap message received from PMS, so we need to map messages into CreateReservationCommand and network CheckInCommand
            CWCSGetReservationDataForReservationCommand wcsGetReservationData = new CWCSGetReservationDataForReservationCommand(checkInMessage.ReservationNumber.Value);

            // The lookup decides the path. An unknown reservation is created and checked in at the
            // end of the method. A known one is either checked in or, if already checked in,
            // compared room by room with the message.
            if (wcsGetReservationData.execute())
            {
                // A reservation that is known but not checked in is checked in only once its
                // arrival day has come. A message for a future arrival leaves it unchanged.
                if (!wcsGetReservationData.IsCheckedIn)
                {
                    if (DateTime.Today.CompareTo(checkInMessage.GuestArrivalDate.GetDateTime()) >= 0)
                    {
                        //it's a check-in or swap request
                        //check-in must be done only for reservation that is a check-in or for a swap request
                        CWCSCheckInCommand wcsCheckIn = new CWCSCheckInCommand(
                            checkInMessage.ReservationNumber.Value,
                            string.Empty,
                            checkInMessage.GuestFirstName.Value,
                            checkInMessage.GuestName.Value,
                            string.Empty,
                            checkInMessage.RoomNumber.Value);

                        // Keys are activated only after a successful check-in. A failure is logged
                        // at debug level with the command's error code and description, and it is
                        // not retried.
                        if (wcsCheckIn.execute())
                        {
                            // Keys made by manageCreateAndActivateKey before check-in are left
                            // inactive. This activates every tag code that the lookup returned,
                            // now that the guest is checked in.
                            activateKeysJustCreatedForReservation(wcsGetReservationData);
                        }
                        else
                        {
                            CEventLogger.Instance.Debug("CheckIn command done with error code: " + wcsCheckIn.ErrorCode.ToString() + " and description: " + wcsCheckIn.ErrorDescription);
                        }
                    }
                }
                else
                {
                    //occupy a reservation Already checked_In that can be a suite or not, double check-in request
                    CWCSGetRoomNumberByReservationCodeCommand wcsGetRoomNumberByReservationCode = new CWCSGetRoomNumberByReservationCodeCommand(checkInMessage.ReservationNumber.Value);
                    // For a reservation already checked in, the rooms now linked to it decide
                    // between adding a room, rebuilding the reservation, or treating the message
                    // as a duplicate. If this room lookup fails, nothing is done.
                    if (wcsGetRoomNumberByReservationCode.execute())
                    {
                        //reservation is already checkedIn and for other room
                        if (!wcsGetRoomNumberByReservationCode.RoomNumbers.Contains(checkInMessage.RoomNumber.Value))
                        {
                            //If reservation aren't already assigned to destination room
                            if (wcsGetReservationData.ArrivalDate.Date.Equals(checkInMessage.GuestArrivalDate.GetDateTime())
                                && wcsGetReservationData.DepartureDate.Date.Equals(checkInMessage.GuestDepartureDate.GetDateTime()))
                            {
                                // if both rooms belong to the same reservation, we suppose that it is a desidered Suite check-in
                                CEventLogger.Instance.Info("Received a check-In request for a reservation just in check-in state. This is a Suite Check-In.");
                                // The stay dates match the stored ones, so the room is added to
                                // the existing reservation rather than replacing it. The stored
                                // dates are compared by their day part, while the message dates
                                // are compared as GetDateTime returns them.
                                CWCSAddRoomToReservationCommand wcsAddRoomToReservation = new CWCSAddRoomToReservationCommand(checkInMessage.RoomNumber.Value, checkInMessage.ReservationNumber.Value);
                                // The result is not checked, and no key access to the added room
                                // is granted on this path.
                                wcsAddRoomToReservation.execute();
                            }
                            else
                            {
                                //reservation was modified
                                //it Creates Reservation
                                createReservationAndCheckIn(checkInMessage);
                            }
                        }
                        else
                        {
                            //reservation is already checked in and for this room = it's a check-in duplicated
                            if (!checkInMessage.SwapFlag)
                            {
                                //check if swap flag is setted, if so, and destination room is already checked in
                                //it warns user, because it 's Never an incomplete check-out
                                CEventLogger.Instance.Warning("Received a check-In request for a reservation and a room just in check-in state, Not a DB swap, Duplicated message");
                            }
                        }
                    }
                }
            }
            else
            {
                // The reservation lookup failed, so the reservation is created from the message.
                // It is checked in only if its arrival day has come.
                createReservationAndCheckIn(checkInMessage);
            }
        }

        /// <summary>
        /// Handles synchronised check-in messages without looking at the arrival date. The decision
        /// depends on whether the message room already belongs to the reservation. If it does, the
        /// reservation is checked in when needed. If it does not, the message is handled as a move:
        /// the whole reservation is checked out and then recreated.
        /// </summary>
        internal void manageIncommingSynchronizeGuestCheckInMessage(CFidelioGuestCheckInMessage checkInMessage)
        {
            CWCSGetReservationDataForReservationCommand wcsGetReservationData = new CWCSGetReservationDataForReservationCommand(checkInMessage.ReservationNumber.Value);

            if (wcsGetReservationData.execute())
            {
                CWCSGetRoomNumberByReservationCodeCommand wcsGetRoomNumberByReservationCode = new CWCSGetRoomNumberByReservationCodeCommand(checkInMessage.ReservationNumber.Value);
                // The return value is not used; the room list read on the next line decides the
                // branch.
                wcsGetRoomNumberByReservationCode.execute();
                // When the room already belongs to the reservation and the reservation is checked
                // in, no command is sent.
                if (wcsGetRoomNumberByReservationCode.RoomNumbers.Contains(checkInMessage.RoomNumber.Value))
                {
                    if (!wcsGetReservationData.IsCheckedIn)
                    {
                        //it's a check-in
                        //check-in must be done only for reservation that is a check in or for a swap request
                        CWCSCheckInCommand wcsCheckIn = new CWCSCheckInCommand(
                            checkInMessage.ReservationNumber.Value,
                            string.Empty,
                            checkInMessage.GuestFirstName.Value,
                            checkInMessage.GuestName.Value,
                            string.Empty,
                            checkInMessage.RoomNumber.Value);

                        if (wcsCheckIn.execute())
                        {
                            // This runs only after a successful check-in. It activates the tag
                            // codes that the lookup returned before the check-in.
                            activateKeysJustCreatedForReservation(wcsGetReservationData);
                        }
                    }
                }
                else
                {
                    //I'm trying to move a reservation into a new room, but only checkIn request is supported
                    //First removes reservation assigned to this room
                    CWCSCheckOutCommand wcsCheckOut = new CWCSCheckOutCommand(
                                            checkInMessage.ReservationNumber.Value,
                                            string.Empty,
                                            string.Empty,
                                            string.Empty,
                                            string.Empty,
                                            string.Empty,
                                            s_isWriteWaiting);

                    // The check-out carries only the reservation number. Only if it succeeds is
                    // the reservation recreated on the message room and checked in again, subject
                    // to the arrival-day test in createReservationAndCheckIn.
                    if (wcsCheckOut.execute())
                    {
                        //it Creates Reservation
                        createReservationAndCheckIn(checkInMessage);
                    }
                }
            }
            else
            {
                //it Creates Reservation
                createReservationAndCheckIn(checkInMessage);
            }
        }

        /// <summary>
        /// Because a check-out request has been received, this method has been implemented to manage it.
        /// </summary>
        /// <param name="checkOutMessage">The check-out <c>CFidelioGuestCheckOutMessage</c> message containing the reservation data.</param>
        internal void manageIncommingGuestCheckOutMessage(CFidelioGuestCheckOutMessage checkOutMessage)
        {
            CWCSGetRoomNumberByReservationCodeCommand wcsGetRoomNumberByReservationCode = new CWCSGetRoomNumberByReservationCodeCommand(checkOutMessage.ReservationNumber.Value);

            // When the room lookup succeeds and the message room is not among the reservation's
            // rooms, the message is ignored. When the lookup itself fails, the method carries on
            // and lets the reservation lookup decide.
            if (wcsGetRoomNumberByReservationCode.execute())
            {
                if (!wcsGetRoomNumberByReservationCode.RoomNumbers.Contains(checkOutMessage.RoomNumber.Value))
                {
                    return;
                }
            }

            CWCSGetReservationDataForReservationCommand wcsGetReservationData = null;

            wcsGetReservationData = new CWCSGetReservationDataForReservationCommand(checkOutMessage.ReservationNumber.Value);

            // A checked-in reservation has this room checked out. A reservation that is only
            // reserved is deleted. An unknown reservation has its room cleared by room number
            // alone.
            if (wcsGetReservationData.execute())
            {
                if (wcsGetReservationData.IsCheckedIn)
                {
                    CWCSCheckOutCommand wcsCheckOut = new CWCSCheckOutCommand(
                        checkOutMessage.ReservationNumber.Value,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        checkOutMessage.RoomNumber.Value,
                        s_isWriteWaiting);
                    // If the reservation check-out fails, the room is checked out by room number
                    // alone, without reference to the reservation.
                    if (!wcsCheckOut.execute())
                    {
                        CWCSCheckOutRoomCommand wcsCheckOutRoom = new CWCSCheckOutRoomCommand(checkOutMessage.RoomNumber.Value, s_isWriteWaiting);
                        wcsCheckOutRoom.execute();
                    }
                }
                else
                {
                    CEventLogger.Instance.Trace("Try to remove Reservation " + checkOutMessage.ReservationNumber.Value);


                    // A reservation that was never checked in is deleted rather than checked out.
                    // Both the reservation number and the room number are passed.
                    CWCSDeleteReservationCommand wcsCkOutReservation = new CWCSDeleteReservationCommand(checkOutMessage.ReservationNumber.Value, checkOutMessage.RoomNumber.Value, string.Empty, string.Empty, string.Empty, string.Empty, s_isWriteWaiting);
                    wcsCkOutReservation.execute();

                }
            }
            else
            {
                CEventLogger.Instance.Trace("Unable to Get Reservation Data " + checkOutMessage.ReservationNumber.Value);
                // With no reservation data, a room check-out is still issued using only the room
                // number from the message.
                CWCSCheckOutRoomCommand wcsCheckOutRoom = new CWCSCheckOutRoomCommand(checkOutMessage.RoomNumber.Value, s_isWriteWaiting);
                wcsCheckOutRoom.execute();
            }
        }

        /// <summary>
        /// Because a check-out request has been received and the incoming messages are sequenced, this synchronized method has been implemented to manage this request.
        /// </summary>
        /// <param name="checkOutMessage">The check-out <c>CFidelioGuestCheckOutMessage</c> message containing the reservation data.</param>
        internal void manageIncommingSynchronizeGuestCheckOutMessage(CFidelioGuestCheckOutMessage checkOutMessage)
        {
            // Without the swap flag, the message is handled exactly like a normal check-out. With
            // the swap flag, only the room is checked out by room number, and no reservation
            // lookup is made.
            if (!checkOutMessage.SwapFlag)
            {
                manageIncommingGuestCheckOutMessage(checkOutMessage);
            }
            else
            {
                CWCSCheckOutRoomCommand wcsCheckOut = new CWCSCheckOutRoomCommand(checkOutMessage.RoomNumber.Value, s_isWriteWaiting);
                wcsCheckOut.execute();
            }
        }

        /// <summary>
        /// Because a guest-info-change request has been received, this method has been implemented to manage it.
        /// </summary>
        /// <param name="guestInfoChangeMessage">The guest-info-change <c>CFidelioGuestInfoChangeMessage</c> message containing the reservation data.</param>
        internal void manageIncommingGuestInfoChangeMessage(CFidelioGuestInfoChangeMessage guestInfoChangeMessage)
        {
            //OPERA Up and Go It's possible to change Time and Arrival or Departure two times, this should be managed to avoid MPS error Reservation not found
            CWCSGetRoomNumberByReservationCodeCommand wcsGetRoomNumberByReservationCode = new CWCSGetRoomNumberByReservationCodeCommand(guestInfoChangeMessage.ReservationNumber.Value);
            // The room list is read before the reservation data, and its execute result is not
            // checked. The destination test below reads RoomNumbers whatever that result was.
            wcsGetRoomNumberByReservationCode.execute();

            CWCSAbstractGetReservationDataCommand wcsGetReservationData;

            wcsGetReservationData = new CWCSGetReservationDataForReservationCommand(guestInfoChangeMessage.ReservationNumber.Value);

            // Nothing at all is done when the reservation cannot be found.
            if (wcsGetReservationData.execute())
            {
                // A destination room not yet linked to the reservation means a room move. The move
                // is done by removing the reservation and recreating it on the destination room.
                if (!wcsGetRoomNumberByReservationCode.RoomNumbers.Contains(guestInfoChangeMessage.DestinationRoomNumber.Value))
                {
                    // A checked-in reservation is checked out as a whole, recreated on the
                    // destination room and checked in again. Each of these commands runs even if
                    // the one before it failed.
                    if (wcsGetReservationData.IsCheckedIn)
                    {
                        //Check Out old reservation
                        CWCSCheckOutCommand wcsCheckOut = new CWCSCheckOutCommand(guestInfoChangeMessage.ReservationNumber.Value, string.Empty
                                                                , string.Empty, string.Empty, string.Empty, string.Empty, s_isWriteWaiting);
                        wcsCheckOut.execute();

                        // Create new reservation
                        CWCSCreateReservationCommand wcsCreateReservation = new CWCSCreateReservationCommand(
                                guestInfoChangeMessage.DestinationRoomNumber.Value
                            , wcsGetReservationData.CustomerTitle
                            , guestInfoChangeMessage.GuestFirstName.isEmpty() ? wcsGetReservationData.CustomerFirstName : guestInfoChangeMessage.GuestFirstName.Value
                            , guestInfoChangeMessage.GuestName.isEmpty() ? wcsGetReservationData.CustomerSurName : guestInfoChangeMessage.GuestName.Value
                            , string.Empty
                            , string.Empty
                            , guestInfoChangeMessage.GuestArrivalDate.GetDateTime().Date
                            , guestInfoChangeMessage.GuestDepartureDate.GetDateTime().Date
                            , guestInfoChangeMessage.ReservationNumber.Value
                            , string.Empty);
                        // Empty names in the message fall back to the stored names. The dates are
                        // cut to their day part, with no default time added, unlike the edit path
                        // further down.
                        wcsCreateReservation.execute();

                        // The check-in uses the message names directly, without the stored-name
                        // fallback used for the reservation just created.
                        CWCSCheckInCommand ckIn = new CWCSCheckInCommand(
                                                    guestInfoChangeMessage.ReservationNumber.Value,
                            string.Empty,
                            guestInfoChangeMessage.GuestFirstName.Value,
                            guestInfoChangeMessage.GuestName.Value,
                            string.Empty,
                            guestInfoChangeMessage.DestinationRoomNumber.Value);
                        ckIn.execute();
                    }
                    else
                    {
                        // A reservation that is not checked in is deleted and recreated on the
                        // destination room. Title and names come from the message, while city and
                        // customer code are kept from the stored data. No check-in follows.
                        CWCSDeleteReservationCommand wcsCkOutReservation = new CWCSDeleteReservationCommand(guestInfoChangeMessage.ReservationNumber.Value, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, s_isWriteWaiting);
                        wcsCkOutReservation.execute();

                        CWCSCreateReservationCommand wcsCreateReservation = new CWCSCreateReservationCommand(
                                                                    guestInfoChangeMessage.DestinationRoomNumber.Value
                                                                    , guestInfoChangeMessage.GuestTitle.Value
                                                                    , guestInfoChangeMessage.GuestFirstName.Value
                                                                    , guestInfoChangeMessage.GuestName.Value
                                                                    , wcsGetReservationData.CustomerCity
                                                                    , wcsGetReservationData.CustomerCode
                                                                    , guestInfoChangeMessage.GuestArrivalDate.GetDateTime().Date
                                                                    , guestInfoChangeMessage.GuestDepartureDate.GetDateTime().Date
                                                                    , guestInfoChangeMessage.ReservationNumber.Value
                                                                    , string.Empty);
                        wcsCreateReservation.execute();
                    }
                }
                else
                {
                    // The destination room is already linked. When both dates are present and
                    // equal by day to the stored ones, only the names can have changed, so the
                    // lighter data edit is used. Otherwise the reservation is edited with the new
                    // dates.
                    if ((!guestInfoChangeMessage.GuestArrivalDate.isEmpty()
                        && wcsGetReservationData.ArrivalDate.Date.Equals(guestInfoChangeMessage.GuestArrivalDate.GetDateTime().Date))
                        && (!guestInfoChangeMessage.GuestDepartureDate.isEmpty()
                        && wcsGetReservationData.DepartureDate.Date.Equals(guestInfoChangeMessage.GuestDepartureDate.GetDateTime().Date)))
                    {
                        // An edit is sent when either name is missing or differs from the stored
                        // one ignoring case. For example, a stored surname 'ABC' and an incoming
                        // 'abc' count as equal, so unchanged names produce no command.
                        if (guestInfoChangeMessage.GuestFirstName.isEmpty() || !wcsGetReservationData.CustomerFirstName.Equals(guestInfoChangeMessage.GuestFirstName.Value, StringComparison.InvariantCultureIgnoreCase)
                            || guestInfoChangeMessage.GuestName.isEmpty() || !wcsGetReservationData.CustomerSurName.Equals(guestInfoChangeMessage.GuestName.Value, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The first four arguments identify the current record by its stored
                            // first name, surname, city and code. The new values use the message
                            // title and names, falling back to the stored name wherever the
                            // message field is an empty string.
                            CWCSEditDataCommand wcsEditData = new CWCSEditDataCommand(wcsGetReservationData.CustomerFirstName, wcsGetReservationData.CustomerSurName, wcsGetReservationData.CustomerCity, wcsGetReservationData.CustomerCode,
                                                                                      guestInfoChangeMessage.GuestTitle.Value,
                                                                                      guestInfoChangeMessage.GuestFirstName.Value.Equals(string.Empty) ? wcsGetReservationData.CustomerFirstName : guestInfoChangeMessage.GuestFirstName.Value,
                                                                                      guestInfoChangeMessage.GuestName.Value.Equals(string.Empty) ? wcsGetReservationData.CustomerSurName : guestInfoChangeMessage.GuestName.Value, wcsGetReservationData.CustomerCity);
                            wcsEditData.execute();
                        }
                    }
                    else
                    {
                        //wcsGetRoomDataForReservation command seems put the arrival time to 00:00, put only the date
                        CWCSEditReservationCommand wcsEditReservation = new CWCSEditReservationCommand(
                            guestInfoChangeMessage.ReservationNumber.Value
                            , guestInfoChangeMessage.DestinationRoomNumber.Value
                            , guestInfoChangeMessage.GuestFirstName.Value
                            , guestInfoChangeMessage.GuestName.Value
                            , wcsGetReservationData.CustomerCity
                            , wcsGetReservationData.CustomerCode
                            , (guestInfoChangeMessage.GuestArrivalDate.isEmpty() ? wcsGetReservationData.ArrivalDate.Date : guestInfoChangeMessage.GuestArrivalDate.GetDateTime()).Add(WCSConnectionManager.Instance.GetDefaultArrivalTime())
                            , (guestInfoChangeMessage.GuestDepartureDate.isEmpty() ? wcsGetReservationData.DepartureDate.Date : guestInfoChangeMessage.GuestDepartureDate.GetDateTime()).Add(WCSConnectionManager.Instance.GetDefaultDepartureTime()),
                            s_isWriteWaiting);
                        // Each date is the message date, or the stored day when the message field
                        // is empty, plus the configured default arrival or departure time. For
                        // example, an empty departure with a stored departure day D gives D at the
                        // default departure time.
                        wcsEditReservation.execute();
                    }
                }
            }
        }

        /// <summary>
        /// Because a key request has been received, this method has been implemented to manage it.
        /// </summary>
        /// <param name="keyRequestMessage">The key-request <c>CFidelioKeyRequestMessage</c> message containing the key data.</param>
        /// <returns>The <c>CFidelioKeyAnswerMessage</c> is the response of the manage key request.</returns>
        internal CFidelioKeyAnswerMessage manageIncommingKeyRequestMessage(com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros.CFidelioKeyRequestMessage keyRequestMessage)
        {
            CFidelioKeyAnswerMessage keyAnswerMessage = null;
            bool isCommandOk = false;
            bool isReservationCheckedIn = false;
            bool isASuiteReservation = false;
            // Spaces key requests apart. DateTime ticks are 100 ns, so 10000 ticks make one
            // millisecond. With a configured minimum of 500 ms, a request arriving 200 ms after
            // the previous one (2,000,000 ticks, below 5,000,000) sleeps the full 500 ms, not only
            // the remaining 300 ms.
            if (DateTime.Now.Ticks - s_lastKeyRequestDateTime.Ticks < 10000 * CFidelioConfiguration.Instance.MinimumWaitingBetweenTwoKeyRequestMilliseconds)
            {
                Thread.Sleep(CFidelioConfiguration.Instance.MinimumWaitingBetweenTwoKeyRequestMilliseconds);
            }

            // The timestamp is taken after any sleep, so the next request is measured from the
            // moment this one began its real work.
            s_lastKeyRequestDateTime = DateTime.Now;

            //search whether the Guest is present in the interface database
            CWCSAbstractGetReservationDataCommand wcsGetReservationData = new CWCSGetReservationDataForReservationCommand(keyRequestMessage.ReservationNumber.Value);
            // Every later step depends on this lookup: its check-in state, customer data, dates
            // and tag codes, and its error code when it fails.
            isCommandOk = wcsGetReservationData.execute();

            if (isCommandOk)
            {
                // This value later decides whether the new key is activated at once or left
                // waiting for check-in.
                isReservationCheckedIn = wcsGetReservationData.IsCheckedIn;

                    // Only new-key requests rebuild the reservation. Duplicate-key requests skip
                    // straight to key creation below, with the reservation unchanged.
                    if (keyRequestMessage.Key_Type.isNewKeyRequest())
                    {
                    //it must be managed also the case of a new key after check out of a multiple room reservation 
                    CEventLogger.Instance.Debug("This is a New Key Request");
                        // A checked-in reservation, or one whose request carries suite info, is
                        // checked out for the requested room and rebuilt before the new key is
                        // made.
                        if (isReservationCheckedIn || !keyRequestMessage.SuiteInfo.isEmpty())
                        {
                        //I erase all keys answered for this reservation because a new request should indicate a spare card
                        CEventLogger.Instance.Debug("There exist " + wcsGetReservationData.TagCodes.Count.ToString()+ " keys for this reservation (Reservation Number: " + keyRequestMessage.ReservationNumber.Value + "), eliminates these");


                        CWCSCheckOutCommand wcsCheckOut = new CWCSCheckOutCommand(
                                    keyRequestMessage.ReservationNumber.Value
                                    , string.Empty
                                    , string.Empty
                                    , string.Empty
                                    , string.Empty
                                    , keyRequestMessage.RoomNumber.Value
                                    , s_isWriteWaiting);
                        isCommandOk = wcsCheckOut.execute();

                        // The rebuild continues only if the check-out succeeded; otherwise a Retry
                        // answer is prepared.
                        if (isCommandOk)
                        {
                            // Empty request dates fall back to the stored reservation dates, and
                            // the configured default arrival and departure times of day are then
                            // added.
                            DateTime arrivalDateTime = (keyRequestMessage.GuestArrivalDate.isEmpty() ? wcsGetReservationData.ArrivalDate : keyRequestMessage.GuestArrivalDate.GetDateTime()).Add(WCSConnectionManager.Instance.GetDefaultArrivalTime());
                            DateTime departureDateTime = (keyRequestMessage.GuestDepartureDate.isEmpty() ? wcsGetReservationData.DepartureDate : keyRequestMessage.GuestDepartureDate.GetDateTime()).Add(WCSConnectionManager.Instance.GetDefaultDepartureTime());
                            // The reservation is recreated on the requested room with the stored
                            // customer data and the request's suite info.
                            CWCSCreateReservationCommand wcsCreateReservationData = new CWCSCreateReservationCommand(keyRequestMessage.RoomNumber.Value,
                                                                                                    wcsGetReservationData.CustomerTitle,
                                                                                                    wcsGetReservationData.CustomerFirstName,
                                                                                                    wcsGetReservationData.CustomerSurName, 
                                                                                                    wcsGetReservationData.CustomerCity,
                                                                                                    wcsGetReservationData.CustomerCode,
                                                                                                    arrivalDateTime, departureDateTime, 
                                                                                                    keyRequestMessage.ReservationNumber.Value,
                                                                                                    keyRequestMessage.SuiteInfo.Value);
                            isCommandOk = wcsCreateReservationData.execute();
                            // ISSuite from the creation is passed on to
                            // manageCreateAndActivateKey, which then skips its own suite-room
                            // handling when the creation reported a suite.
                            isASuiteReservation = wcsCreateReservationData.ISSuite;
                            // Only a reservation that was checked in before the rebuild is checked
                            // in again. One that was merely reserved with suite info stays
                            // reserved, so its new key waits for check-in.
                            if (isCommandOk && isReservationCheckedIn)
                            //Check reservations
                            {
                                CWCSCheckInCommand wcsCheckInData = new CWCSCheckInCommand(keyRequestMessage.ReservationNumber.Value,
                                                                        wcsGetReservationData.CustomerCode,
                                                                        wcsGetReservationData.CustomerFirstName,
                                                                        wcsGetReservationData.CustomerSurName,
                                                                        wcsGetReservationData.CustomerCity,
                                                                        keyRequestMessage.RoomNumber.Value);
                                isCommandOk = wcsCheckInData.execute();
                            }
                        }
                        else
                        {
                            CEventLogger.Instance.Error("Unable to do Checkout of previously created reservation "+ keyRequestMessage.ReservationNumber.Value);
                            keyAnswerMessage = new CFidelioKeyAnswerMessage(
                                                        keyRequestMessage.ReservationNumber.Value
                                                        , CFidelioConfiguration.AnswerStatus.Retry
                                                            , "Something gone wrong please retry"
                                                            , keyRequestMessage.KeyCoder.Value
                                                            , string.Empty
                                                            , keyRequestMessage.WorkstationID.Value);
                        }

                        }
                        else
                        {

                        //the answer CommandOk is needed to keep synchronous the MELVETO interface and the PMS
                        CEventLogger.Instance.Error("New Key request for a Reservation not in CheckIn state" + keyRequestMessage.ReservationNumber.Value);
                        // The reservation is not checked in and has no suite info. All its
                        // recorded keys are deleted, and a CommandOK answer is prepared with the
                        // number of tag codes handled.
                        int key_deleted = deleteKeysForReservation(wcsGetReservationData);
                        keyAnswerMessage = new CFidelioKeyAnswerMessage(
                                                  keyRequestMessage.ReservationNumber.Value
                                                  , CFidelioConfiguration.AnswerStatus.CommandOK
                                                  , "Deleted " + key_deleted.ToString() + " Keys, Key created ok"
                                                  , keyRequestMessage.KeyCoder.Value
                                                  , string.Empty
                                                  , keyRequestMessage.WorkstationID.Value);
                    }
                }
            }

            // Nel caso in cui una reservation sia su una stanza di un PMS e stia eseguendo il check-out su un'altra stanza,
            // occorre fare una richiesta per aggiungere la stanza alla reservation
            // così può funzionare anche il check out
            if (wcsGetReservationData.ErrorCode == 1101)
            {
                // This block runs when the lookup's ErrorCode is 1101, the same code that
                // manageCreateAndActivateKey answers as 'Reservation not found'. The reservation
                // is created from the request with only the room, guest name, dates and suite
                // info. isReservationCheckedIn stays false, so the key made below is left waiting
                // for check-in.
                DateTime arrivalDateTime = (keyRequestMessage.GuestArrivalDate.isEmpty() ? wcsGetReservationData.ArrivalDate : keyRequestMessage.GuestArrivalDate.GetDateTime()).Add(WCSConnectionManager.Instance.GetDefaultArrivalTime());
                DateTime departureDateTime = (keyRequestMessage.GuestDepartureDate.isEmpty() ? wcsGetReservationData.DepartureDate : keyRequestMessage.GuestDepartureDate.GetDateTime()).Add(WCSConnectionManager.Instance.GetDefaultDepartureTime());
                CWCSCreateReservationCommand wcsCreateReservationData = new CWCSCreateReservationCommand(keyRequestMessage.RoomNumber.Value,
                                                                                                    string.Empty,
                                                                                                    string.Empty,
                                                                                                    keyRequestMessage.GuestName.Value,
                                                                                                    string.Empty,
                                                                                                    string.Empty,
                                                                                                    arrivalDateTime, departureDateTime,
                                                                                                    keyRequestMessage.ReservationNumber.Value,
                                                                                                    keyRequestMessage.SuiteInfo.Value);
                isCommandOk = wcsCreateReservationData.execute();
                isASuiteReservation = wcsCreateReservationData.ISSuite;
            }

            // This runs after the branches above for every request. For a new or duplicate key
            // request with a reservation number, the answer from manageCreateAndActivateKey is the
            // one returned, and it replaces any answer set earlier in the method.
            if (keyRequestMessage.Key_Type.isNewKeyRequest() || keyRequestMessage.Key_Type.isDuplicateKeyRequest())
            {
                // An empty reservation number cannot be tied to a key, so the request is answered
                // with UnprocessableRequest.
                if (!keyRequestMessage.ReservationNumber.isEmpty())
                {
                    keyAnswerMessage = manageCreateAndActivateKey(
                                        keyRequestMessage.ReservationNumber.Value
                                        , string.Empty
                                        , keyRequestMessage.KeyCoder.Value
                                        , keyRequestMessage.SuiteInfo
                                        , keyRequestMessage.KeyOptions
                                        , keyRequestMessage.WorkstationID.Value
                                        , isReservationCheckedIn
                                        , isASuiteReservation);
                }
                else
                {
                    CEventLogger.Instance.Error("Empty Reservation Number found");
                    keyAnswerMessage = new CFidelioKeyAnswerMessage(
                                                keyRequestMessage.ReservationNumber.Value
                                                , CFidelioConfiguration.AnswerStatus.UnprocessableRequest
                                                , "Reservation not specified"
                                                , keyRequestMessage.KeyCoder.Value
                                                , string.Empty
                                                , keyRequestMessage.WorkstationID.Value);
                    }
                }
            else
                {
                // Any other key type is refused with UnprocessableRequest, after any reservation
                // work already done above.
                CEventLogger.Instance.Error("Command Unexpected, Received a Key Request Command with Key Type not managed; KeyType: " + keyRequestMessage.Key_Type.Value);
                keyAnswerMessage = new CFidelioKeyAnswerMessage(
                                            keyRequestMessage.ReservationNumber.Value
                                            , CFidelioConfiguration.AnswerStatus.UnprocessableRequest
                                            , "Command Unexpected, Key Type not managed"
                                            , keyRequestMessage.KeyCoder.Value
                                            , string.Empty
                                            , keyRequestMessage.WorkstationID.Value);
            }
            return keyAnswerMessage;
            }

        /// <summary>
        /// Manage the incoming key-option field, this method add common areas/accesses to a card/key.
        /// </summary>
        /// <param name="keyOptions">The key-option field to be managed, it defines the common accesses.</param>
        /// <param name="tagCode">The tag code of the key to update.</param>
        private void manageKeyOptionField(CFidelioKeyOptionsField keyOptions, string tagCode)
        {
            Dictionary<string, string> keyCommonAccesses = keyOptions.GetCommonAreasList();
            // Access levels from the request are merged into the per-area defaults from
            // WCSConnectionManager. Afterwards, every area whose final value is true is granted on
            // the key.
            Dictionary<string, bool> commonAccessesToAddColl = WCSConnectionManager.Instance.GetPMSCommonAccessesBehaviorColl();
            
            // The rules for each area value are: a single space keeps the default, '0' forbids the
            // area, and anything else (a digit 1 to 9, another single character, a longer string
            // or null) allows it. For example, A='0', B=' ', C='3' give A false, B unchanged and C
            // true.
            foreach (KeyValuePair<string, string> commonPair in keyCommonAccesses)
            {
                string commonAccessLevelString = commonPair.Value;

                if (commonAccessLevelString != null)
                {
                    int commonAccessLevelStringLength = commonAccessLevelString.Length;
                    if (commonAccessLevelStringLength == 1)
                    {
                        // The continue statements act on the foreach, so ' ' and '0' skip the
                        // assignment below. The break only leaves the switch and falls through to
                        // it.
                        switch (commonAccessLevelString[0])
                        {
                            case ' ':
                                continue;

                            case '1':
                            case '2':
                            case '3':
                            case '4':
                            case '5':
                            case '6':
                            case '7':
                            case '8':
                            case '9':
                                break;

                            case '0'://Access denied by PMS(Micros Opera)
                                commonAccessesToAddColl[commonPair.Key] = false;
                                continue;
                        }
                    }
                }
                // An area missing from the defaults is added by the indexer rather than raising an
                // error.
                commonAccessesToAddColl[commonPair.Key] = true;
            }

            // Each allowed area key is resolved to a room number. Areas whose lookup fails are
            // skipped, and the result of each grant is not checked.
            foreach (KeyValuePair<string, bool> commonAccessToAdd in commonAccessesToAddColl)
            {
                if (commonAccessToAdd.Value)
                {
                    CWCSGetRoomNumberCommand wcsGetRoomNumber = new CWCSGetRoomNumberCommand(commonAccessToAdd.Key.ToString());
                    if (wcsGetRoomNumber.execute())
                    {
                        CWCSAddAccessToKeyCommand wscAddRoomInReservation = new CWCSAddAccessToKeyCommand(string.Empty, tagCode, wcsGetRoomNumber.RoomNumber, s_isWriteWaiting);
                        wscAddRoomInReservation.execute();
                    }
                }
            }
        }

        /// <summary>
        /// Manage the incoming suite-info field, this method add additional rooms to a card/key.
        /// </summary>
        /// <param name="suiteInfo">The suite-info field to be managed, it defines the extrenal rooms added to a reservation.</param>
        /// <param name="reservationNumber">The reservation number to be updated, adding the additional rooms.</param>
        /// <param name="tagCode">The tag code of the key to update, adding the additional rooms.</param>
        private void manageSuiteInfoField(CFidelioSuiteInfoField suiteInfo, string reservationNumber, string tagCode)
        {
            // Each additional suite room is first linked to the reservation. Key access to that
            // room is granted only if the link succeeded. An empty list does nothing.
            foreach (String extRoomNumber in suiteInfo.getAdditionalRoomList())
            {
                CWCSAddRoomToReservationCommand wscAddRoomInReservation = new CWCSAddRoomToReservationCommand(extRoomNumber, reservationNumber);
                if (wscAddRoomInReservation.execute())
                {
                    CWCSAddAccessToKeyCommand wscAddAccessToKey = new CWCSAddAccessToKeyCommand(string.Empty, tagCode, extRoomNumber, s_isWriteWaiting);
                    wscAddAccessToKey.execute();
                }
            }
        }
        #region assegnazione dynamic key card

        /// <summary>
        /// Creates and activates a key.
        /// </summary>
        /// <param name="reservationNumber">The reservation number linked to the key.</param>
        /// <param name="cardCode">The card code linked to the key (it's the activation code of key usually).</param>
        /// <param name="keyCoder">The key coder linked to the key.</param>
        /// <param name="suiteInfo">The suite info, needed for creating if it's a multi-rooms key.</param>
        /// <param name="keyOption">The key Option, needed for creating if it's a common allowed accesses key.</param>
        /// <param name="isReservationCheckedIn">Determines is the guest is Checked-In.</param>
        /// <param name="isASuiteReservation">Determines if it's a Multi-Rooms key.</param>
        /// <returns>The key <c>CFidelioKeyAnswerMessage</c> message containing the key answer.</returns>
        private CFidelioKeyAnswerMessage manageCreateAndActivateKey(string reservationNumber
                                                                    , string cardCode
                                                                    , string keyCoder
                                                                    , CFidelioSuiteInfoField suiteInfo
                                                                    , CFidelioKeyOptionsField keyOption
                                                                    , string workstationID
                                                                    , bool isReservationCheckedIn
                                                                    , bool isASuiteReservation)
        {
            CFidelioKeyAnswerMessage keyAnswerMessage = null;

            // The key is created for the reservation with the given card code, key coder and
            // DateTime.MinValue. The fifth argument is true only when no key options were sent.
            // Execute is called at the end of the same line.
            CWCSCreateKeyForReservationCommand wcsCreateKeyForReservation = new CWCSCreateKeyForReservationCommand(reservationNumber
                                                                                , cardCode
                                                                                , DateTime.MinValue
                                                                                , keyCoder
                                                                                , keyOption.isEmpty() || s_isAddDefaultCommonAccesses
                                                                                , null);                        if (wcsCreateKeyForReservation.execute())
            {
                // Suite rooms are added here only when the request carries suite info and the
                // reservation creation did not already report a suite. Callers that created no
                // reservation pass false, so their suite info is applied here.
                if (!isASuiteReservation && !suiteInfo.isEmpty())
                {
                    CEventLogger.Instance.Debug("The request is for a Suite, more than one room");
                    manageSuiteInfoField(suiteInfo, reservationNumber, wcsCreateKeyForReservation.TagCode);
                }
                    
                if (!keyOption.isEmpty())
                {
                    CEventLogger.Instance.Debug("There are common accesses to add");
                    manageKeyOptionField(keyOption, wcsCreateKeyForReservation.TagCode);
                }

                // The key is activated only for a checked-in guest. Otherwise it stays inactive
                // until a check-in handler activates the reservation's tag codes.
                if (isReservationCheckedIn)
                {
                    CWCSActivateKeyCommand wcsActivateKeyCommand = new CWCSActivateKeyCommand(cardCode, wcsCreateKeyForReservation.TagCode, s_isWriteWaiting);
                    // A failed activation still answers CommandOK, with text saying the key was
                    // created but not activated.
                    if (wcsActivateKeyCommand.execute())
                    {
                        keyAnswerMessage = new CFidelioKeyAnswerMessage(
                                                reservationNumber
                                                , CFidelioConfiguration.AnswerStatus.CommandOK
                                                , "Key Ok"
                                                , keyCoder
                                                , wcsCreateKeyForReservation.TagCode
                                                , workstationID);
            }
            else
            {
                        keyAnswerMessage = new CFidelioKeyAnswerMessage(
                                            reservationNumber
                                            , CFidelioConfiguration.AnswerStatus.CommandOK
                                            , "Key created but not activated"
                                            , keyCoder
                                            , wcsCreateKeyForReservation.TagCode
                                                , workstationID);
                    }
                }
                else
                {
                    keyAnswerMessage = new CFidelioKeyAnswerMessage(
                                                reservationNumber
                                                , CFidelioConfiguration.AnswerStatus.CommandOK
                                                , "Key created to activate wait for CheckIn"
                                                , keyCoder
                                                , wcsCreateKeyForReservation.TagCode
                                                , workstationID);
                }
            }
            else
            {
                // Creation failed. Error code 1101 is answered as UnprocessableRequest with
                // 'Reservation not found', and any other code as EncoderBusy. The tag code is
                // passed with whatever value the failed command holds.
                if (wcsCreateKeyForReservation.ErrorCode == 1101)
                {
                    keyAnswerMessage = new CFidelioKeyAnswerMessage(
                                                reservationNumber
                                                , CFidelioConfiguration.AnswerStatus.UnprocessableRequest
                                                , "Reservation not found"
                                                , keyCoder
                                                , wcsCreateKeyForReservation.TagCode
                                                , workstationID);
                }
                else
                {
                    keyAnswerMessage = new CFidelioKeyAnswerMessage(
                                                reservationNumber
                                                , CFidelioConfiguration.AnswerStatus.EncoderBusy
                                                , "Key not present"
                                                , keyCoder
                                                , wcsCreateKeyForReservation.TagCode
                                                , workstationID);
                }

                }

            return keyAnswerMessage;
        }

        #endregion

        /// <summary>
        /// Deletes the keys for ALL the tag codes linked to input <c>CWCSAbstractGetReservationDataCommand</c> command.
        /// </summary>
        /// <param name="wcsGetReservationDataCommand">The command in input.</param>
        /// <returns>The number of deleted keys.</returns>
        private int deleteKeysForReservation(CWCSAbstractGetReservationDataCommand wcsGetReservationDataCommand)
        {
            bool isCommandOk = false;
            // Deletes every tag code of the reservation and returns how many deletions were
            // attempted, not how many succeeded. For example, three tag codes with one failed
            // deletion still return 3.
            Dictionary<String, List<String>> keyCollection = wcsGetReservationDataCommand.TagCodes;
            Dictionary<string, bool> tagCodesDeleted = new Dictionary<string, bool>();
            if (keyCollection.Count > 0)
            {
                //there are keys in DB, so it proceeds to remove it, I cannot change Reservations codes if there are opened key on it
                foreach (KeyValuePair<string, List<string>> kvp in keyCollection)
                {
                    CWCSDeleteKeyCommand wcsDeleteKeyGivenTagCodeCommand1 = new CWCSDeleteKeyCommand(string.Empty, kvp.Key, s_isWriteWaiting);
                    isCommandOk = wcsDeleteKeyGivenTagCodeCommand1.execute();
                    // Tag codes come from dictionary keys, so this Add never meets a duplicate.
                    tagCodesDeleted.Add(kvp.Key, isCommandOk);
                }
            }
            return tagCodesDeleted.Count;
        }

        /// <summary>
        /// Because a key-delete request has been received, this method has been implemented to manage it.
        /// </summary>
        /// <param name="keyDeleteMessage">The key-delete <c>CFidelioKeyDeleteMessage</c> message containing the key data.</param>
        /// <returns>The <c>CFidelioKeyAnswerMessage</c> is the response of the manage key-delete request.</returns>
        internal CFidelioKeyAnswerMessage manageIncommingKeyDeleteMessage(CFidelioKeyDeleteMessage keyDeleteMessage)
        {
            CFidelioKeyAnswerMessage keyAnswerMessage = null;

            //search whether the Guest is present in the interface database
            CWCSGetReservationDataForReservationCommand wcsGetReservationData = new CWCSGetReservationDataForReservationCommand(keyDeleteMessage.ReservationNumber.Value);
            // The lookup supplies the tag codes to delete. When it fails, the reply still reports
            // success, as the last branch shows.
            bool isCommandOk = wcsGetReservationData.execute();

            if (isCommandOk)
            {
                Dictionary<String, List<String>> keyCollection = wcsGetReservationData.TagCodes;
                Dictionary<string, bool> tagCodesDeleted = new Dictionary<string, bool>();
                if (keyCollection.Count > 0)
                {
                    //there are keys in DB, so it proceeds to remove it, I cannot change Reservations codes if there are opened key on it
                    foreach (KeyValuePair<string, List<string>> kvp in keyCollection)
                    {
                        CWCSDeleteKeyCommand wcsDeleteKeyGivenTagCodeCommand1 = new CWCSDeleteKeyCommand(string.Empty, kvp.Key, s_isWriteWaiting);
                        isCommandOk = wcsDeleteKeyGivenTagCodeCommand1.execute();
                        tagCodesDeleted.Add(kvp.Key, isCommandOk);
                    }
                    // When every deletion succeeded, the answer is CommandOK with the count. For
                    // example, three tag codes with two deleted give a CommandOK text reporting 2
                    // deleted and 1 not deleted. Only when no deletion succeeds is Retry returned.
                    if (!tagCodesDeleted.ContainsValue(false))
                    {
                        CEventLogger.Instance.Info("KD - Deleted " + tagCodesDeleted.Count.ToString() + " Keys");
                        keyAnswerMessage = new CFidelioKeyAnswerOnDeleteMessage(
                                                    keyDeleteMessage.ReservationNumber.Value
                                                    , CFidelioConfiguration.AnswerStatus.CommandOK
                                                    , "Deleted " + tagCodesDeleted.Count.ToString() + " Keys"
                                                    , keyDeleteMessage.KeyCoder.Value
                                                    , keyDeleteMessage.WorkstationID.Value);
                    }
                    else if (tagCodesDeleted.ContainsValue(true))
                    {
                        // Counts the successful deletions, so the count of failures is the total
                        // minus this number.
                        int trueCount = 0;
                        foreach (KeyValuePair<string, bool> deletedTagCode in tagCodesDeleted)
                        {
                            if (deletedTagCode.Value)
                            {
                                trueCount++;
                            }
                        }
                        CEventLogger.Instance.Error("KD - Deleted " + trueCount.ToString() +
                                                    " Keys; Not deleted " + (tagCodesDeleted.Count - trueCount).ToString()
                                                    + "keys.");
                        keyAnswerMessage = new CFidelioKeyAnswerOnDeleteMessage(
                                                    keyDeleteMessage.ReservationNumber.Value
                                                    , CFidelioConfiguration.AnswerStatus.CommandOK
                                                    , "Deleted " + trueCount.ToString() + " Keys" + "; Not deleted " + (tagCodesDeleted.Count - trueCount).ToString()
                                                    + "keys."
                                                    , keyDeleteMessage.KeyCoder.Value
                                                    , keyDeleteMessage.WorkstationID.Value);
                    }
                    else
                    {
                        CEventLogger.Instance.Info("KD - Unable to delete Keys for reservation");
                        keyAnswerMessage = new CFidelioKeyAnswerOnDeleteMessage(keyDeleteMessage.ReservationNumber.Value
                                                    , CFidelioConfiguration.AnswerStatus.Retry
                                                    , "Unable to delete Keys for reservation"
                                                    , keyDeleteMessage.KeyCoder.Value
                                                    , keyDeleteMessage.WorkstationID.Value);
                    }
                }
                else
                {//There isn't keys to remove, but reservation example as TestOxi without key
                    // A reservation with no keys is also answered CommandOK.
                    CEventLogger.Instance.Debug("KD - There aren't keys to delete for this reservation");
                    keyAnswerMessage = new CFidelioKeyAnswerOnDeleteMessage(
                                                keyDeleteMessage.ReservationNumber.Value
                                                , CFidelioConfiguration.AnswerStatus.CommandOK
                                                , "There aren't keys to delete for reservation"
                                                , keyDeleteMessage.KeyCoder.Value
                                                , keyDeleteMessage.WorkstationID.Value);
                }
            }
            else
            {
                // An unknown reservation also gets CommandOK. Every outcome except a complete
                // failure of the deletions therefore reports success.
                CEventLogger.Instance.Debug("KD - This reservation dosn't exist");
                keyAnswerMessage = new CFidelioKeyAnswerOnDeleteMessage(keyDeleteMessage.ReservationNumber.Value
                                           , CFidelioConfiguration.AnswerStatus.CommandOK
                                           , "This reservation dosn't exist"
                                           , keyDeleteMessage.KeyCoder.Value
                                           , keyDeleteMessage.WorkstationID.Value);
            }
            return keyAnswerMessage;
        }

        /// <summary>
        /// Because a key-data-change-room-move request has been received, this method has been implemented to manage it.
        /// </summary>
        /// <param name="keyDataChangeMessage">The key-delete <c>CFidelioKeyDataChangeMessage</c> message containing the key data.</param>
        /// <returns>The <c>CFidelioKeyAnswerMessage</c> is the response of the manage key-data-change-room-move request.</returns>
        internal CFidelioKeyAnswerMessage manageIncommingKeyDataChangeRoomMoveRequest(CFidelioKeyDataChangeMessage keyDataChangeMessage)
        {
            CFidelioKeyAnswerMessage keyAnswerMessage = null;
            bool isCommandOk = false;
            bool isReservationCheckedIn = false;
            bool isASuiteReservation = false;

            CWCSAbstractGetReservationDataCommand wcsGetReservationData = new CWCSGetReservationDataForReservationCommand(keyDataChangeMessage.ReservationNumber.Value);
            // Compares the rooms the reservation holds now with the rooms the request wants. The
            // result is one of three: the existing keys are extended, the reservation is rebuilt
            // with a new key, or the key is reported as already valid.
            isCommandOk = wcsGetReservationData.execute();
            if (isCommandOk)
            {
                // Read before any rebuild, so a guest checked in now is checked in again on the
                // destination room.
                isReservationCheckedIn = wcsGetReservationData.IsCheckedIn;
                
                CWCSGetRoomNumberByReservationCodeCommand wcsGetRoomNumberByReservationCode = new CWCSGetRoomNumberByReservationCodeCommand(keyDataChangeMessage.ReservationNumber.Value);
                // If no rebuild command changes isCommandOk later, this value is the one tested
                // before the new reservation is created.
                isCommandOk = wcsGetRoomNumberByReservationCode.execute();

                bool alreadyValidForDestinationRoomNumber = wcsGetRoomNumberByReservationCode.RoomNumbers.Contains(keyDataChangeMessage.DestinationRoomNumber.Value);
                bool destinationRoomNumberIsEmpty = keyDataChangeMessage.DestinationRoomNumber.isEmpty();

                // Find DiffSet

                HashSet<string> oldRooms = new HashSet<string>(wcsGetRoomNumberByReservationCode.RoomNumbers);
                // The wanted rooms are the request's suite rooms plus the destination room. For
                // example, old {101} with no suite rooms and destination 102 gives {102}, which is
                // disjoint from the old set and leads to a full rebuild. Suite {101} with
                // destination 102 gives {101,102}, a proper superset.
                HashSet<string> newRooms = new HashSet<string>(keyDataChangeMessage.SuiteInfo.getAdditionalRoomList());

                // Aggiungo la destination room
                newRooms.Add(keyDataChangeMessage.DestinationRoomNumber.Value);

                // Creo delle istanze separate, una delle quali popolo con le stanze da aggiungere
                // l'altra la popolo con le stanze da cancellare

                if (!(oldRooms.SetEquals(newRooms)))
                {
                    // difference1 starts as all old rooms. It is emptied in the proper-superset
                    // case when keys exist and reduced to the dropped rooms in the proper-subset
                    // case, so partial overlaps that are neither superset nor subset still trigger
                    // a full rebuild.
                    HashSet<string> difference1 = new HashSet<string>(oldRooms);

                    // Se non sono disgiunti
                    bool overlaps = newRooms.Overlaps(oldRooms);

                    // newRooms Superset oldRooms
                    if (overlaps)
                    {
                        // When new is a proper superset of old, this set is reduced below to the
                        // rooms being added, that is, new minus old.
                        HashSet<string> difference2 = new HashSet<string>(newRooms);

                        // A superset B
                        bool mode1 = newRooms.IsProperSupersetOf(oldRooms);

                        // Move
                        if (mode1)
                        {
                            foreach (string roomNumber in oldRooms)
                            {
                                difference2.Remove(roomNumber);
                            }

                            // Add the rooms
                            foreach (string tagCode in wcsGetReservationData.TagCodes.Keys)
                            {
                                // The outer loop runs once per tag code, so each added room is
                                // linked to the reservation again for every key before access is
                                // granted. With two keys and one new room, up to four commands
                                // run.
                                foreach (string toAdd in difference2)
                                {
                                    CEventLogger.Instance.Debug("Add access to room number: " + toAdd);
                                    CWCSAddRoomToReservationCommand wcsAddRoom = new CWCSAddRoomToReservationCommand(toAdd, keyDataChangeMessage.ReservationNumber.Value);
                                    isCommandOk = wcsAddRoom.execute();
                                    if (isCommandOk)
                                    {
                                        CWCSAddAccessToKeyCommand wscAddRoomInReservation = new CWCSAddAccessToKeyCommand(string.Empty, tagCode, toAdd, s_isWriteWaiting);
                                        // isCommandOk holds only the outcome of the last command
                                        // run in these loops, and that value chooses between
                                        // CommandOK and Retry below.
                                        isCommandOk = wscAddRoomInReservation.execute();
                                    }
                                }
                            }
                            // Every old room is kept, so the existing keys are only extended.
                            // A reservation without keys is still rebuilt below with a new key.
                            if (wcsGetReservationData.TagCodes.Count > 0)
                            {
                                difference1.Clear();
                                keyAnswerMessage = new CFidelioKeyAnswerMessage(keyDataChangeMessage.ReservationNumber.Value
                                                           , isCommandOk ? CFidelioConfiguration.AnswerStatus.CommandOK : CFidelioConfiguration.AnswerStatus.Retry
                                                           , isCommandOk ? "Rooms added to key" : "Something gone wrong please retry"
                                                           , keyDataChangeMessage.KeyCoder.Value
                                                           , string.Empty
                                                           , keyDataChangeMessage.WorkstationID.Value);
                            }
                        }
                        
                        // A proper subset of B
                        bool mode2 = newRooms.IsProperSubsetOf(oldRooms);

                        // For a proper subset, difference1 becomes the rooms being dropped: old
                        // {101,102} and new {101} leave {102}, which triggers the rebuild. A
                        // partial overlap such as old {101,102} and new {102,103} matches neither
                        // test and keeps both old rooms.
                        if (mode2)
                        {
                            foreach (string roomNumber in newRooms)
                            {
                                difference1.Remove(roomNumber);
                            }
                        }
                    }

                    // DiffSet > 0
                    if (difference1.Count > 0 || !overlaps)
                    {
                        //it's a check-out, Delete already inserted checked_In Reservation
                        if (wcsGetReservationData.IsReserved)
                        {
                            // In the rebuild, a reservation that is only reserved is deleted, and
                            // a checked-in one is checked out for the old room named in the
                            // request. If it is in neither state, no command runs and isCommandOk
                            // keeps its earlier value.
                            CWCSDeleteReservationCommand wcsDeleteReservation = new CWCSDeleteReservationCommand(keyDataChangeMessage.ReservationNumber.Value,
                                string.Empty,
                                string.Empty,
                                string.Empty,
                                string.Empty,
                                string.Empty,
                                s_isWriteWaiting);
                            isCommandOk = wcsDeleteReservation.execute();
                        }
                        else if (wcsGetReservationData.IsCheckedIn)
                        {
                            CWCSCheckOutCommand wcsCheckOut = new CWCSCheckOutCommand(keyDataChangeMessage.ReservationNumber.Value,
                                string.Empty,
                                string.Empty,
                                keyDataChangeMessage.GuestName.Value,
                                string.Empty,
                                keyDataChangeMessage.OldRoomNumber.Value,
                                s_isWriteWaiting);
                            isCommandOk = wcsCheckOut.execute();
                        }
                        if (isCommandOk)
                        {
                            // Same date rule as the key request path: the stored dates are used
                            // when the request leaves them empty, and the configured default times
                            // are then added.
                            DateTime arrivalDateTime = (keyDataChangeMessage.GuestArrivalDate.isEmpty() ? wcsGetReservationData.ArrivalDate : keyDataChangeMessage.GuestArrivalDate.GetDateTime()).Add(WCSConnectionManager.Instance.GetDefaultArrivalTime());
                            DateTime departureDateTime = (keyDataChangeMessage.GuestDepartureDate.isEmpty() ? wcsGetReservationData.DepartureDate : keyDataChangeMessage.GuestDepartureDate.GetDateTime()).Add(WCSConnectionManager.Instance.GetDefaultDepartureTime());
                            // The new reservation is placed on the destination room with the
                            // stored title and names, no city or code, and the request's suite
                            // info.
                            CWCSCreateReservationCommand wcsCreateReservationData = new CWCSCreateReservationCommand(keyDataChangeMessage.DestinationRoomNumber.Value,
                                                                            wcsGetReservationData.CustomerTitle,
                                                                            wcsGetReservationData.CustomerFirstName,
                                                                            wcsGetReservationData.CustomerSurName,
                                                                            string.Empty,
                                                                            string.Empty,
                                                                            arrivalDateTime,
                                                                            departureDateTime,
                                                                            keyDataChangeMessage.ReservationNumber.Value,
                                                                            keyDataChangeMessage.SuiteInfo.Value);
                            isCommandOk = wcsCreateReservationData.execute();
                            isASuiteReservation = wcsCreateReservationData.ISSuite;
                            if (isCommandOk)
                            {
                                // Check-in is repeated only for a guest who was checked in before
                                // the move. Its result is not checked before the key is created.
                                if (isReservationCheckedIn)
                                {
                                    CWCSCheckInCommand wcsCheckInData = new CWCSCheckInCommand(keyDataChangeMessage.ReservationNumber.Value,
                                                                            wcsGetReservationData.CustomerCode,
                                                                            wcsGetReservationData.CustomerFirstName,
                                                                            wcsGetReservationData.CustomerSurName,
                                                                            wcsGetReservationData.CustomerCity,
                                                                            keyDataChangeMessage.DestinationRoomNumber.Value);
                                    isCommandOk = wcsCheckInData.execute();
                                }
                                CFieldManagerElement FieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;
                                // The key is made with a key-options field built from the
                                // configured KeyOptions definition with an empty value, rather
                                // than with options taken from the request.
                                keyAnswerMessage = manageCreateAndActivateKey(
                                                                keyDataChangeMessage.ReservationNumber.Value
                                                                , string.Empty
                                                                , keyDataChangeMessage.KeyCoder.Value
                                                                , keyDataChangeMessage.SuiteInfo
                                                                , new CFidelioKeyOptionsField(FieldManagerElement.Fields["KeyOptions"], string.Empty)
                                                                , keyDataChangeMessage.WorkstationID.Value
                                                                , isReservationCheckedIn
                                                                , isASuiteReservation);

                                // Plus to say the Key has been moved
                                if (keyAnswerMessage.AnswerStatus.Value.Equals(CFidelioConfiguration.Instance.AnswerStatusesColl[CFidelioConfiguration.AnswerStatus.CommandOK].Value))
                                {
                                    // TagCodes still holds the keys read before the move. With
                                    // three keys the text reads 'Key Moved 2 duplicate key
                                    // deleted.'; with one or none it reads 'key Moved'. Only
                                    // CommandOK answers are relabelled.
                                    if (wcsGetReservationData.TagCodes.Count > 1)
                                    {
                                        // Let's say the Guest that there where more than one key
                                        keyAnswerMessage.ClearText.Value = "Key Moved " + (wcsGetReservationData.TagCodes.Count - 1).ToString() + " duplicate key deleted.";
                                    }
                                    else
                                    {
                                        // Let's say the Guest that the key was moved
                                        keyAnswerMessage.ClearText.Value = "key Moved";
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The current rooms already equal the wanted rooms, so no command is sent and
                    // the key is reported valid.
                    keyAnswerMessage = new CFidelioKeyAnswerMessage(keyDataChangeMessage.ReservationNumber.Value
                                               , CFidelioConfiguration.AnswerStatus.CommandOK
                                               , "Key already valid"
                                               , keyDataChangeMessage.KeyCoder.Value
                                               , string.Empty
                                               , keyDataChangeMessage.WorkstationID.Value);
                }
            }
            else
            {
                // An unknown reservation is answered with GuestNotFound, unlike the key delete
                // path, which answers CommandOK.
                keyAnswerMessage = new CFidelioKeyAnswerMessage(keyDataChangeMessage.ReservationNumber.Value
                                                               , CFidelioConfiguration.AnswerStatus.GuestNotFound
                                                               , "Reservation Not Found"
                                                               , keyDataChangeMessage.KeyCoder.Value
                                                               , string.Empty
                                                               , keyDataChangeMessage.WorkstationID.Value);
            }
            return keyAnswerMessage;
        }

        /// <summary>
        /// Because a key-read request has been received, this method has been implemented to manage it.
        /// </summary>
        /// <param name="keyReadRequestMessage">The key-read <c>CFidelioKeyReadRequestMessage</c> message containing the key data.</param>
        /// <returns>The <c>CFidelioKeyAnswerMessage</c> is the response of the manage key-read request.</returns>
        internal CFidelioKeyReadResponseMessage manageIncommingKeyReadMessage(CFidelioKeyReadRequestMessage keyReadRequestMessage)
        {
            CFidelioKeyReadResponseMessage keyAnswerMessage = null;

            // The key is read by its key coder alone; no reservation lookup is involved.
            CWCSReadKeyCommand wcsKeyRead = new CWCSReadKeyCommand(keyReadRequestMessage.KeyCoder.Value);

            if (wcsKeyRead.execute())
            {
                // The suite rooms and common accesses read from the key are turned back into PMS
                // field strings by the field classes' static helpers.
                string suiteInfo = CFidelioSuiteInfoField.GetSuiteInfoField(wcsKeyRead.SuiteInfo);
                string keyOptions = CFidelioKeyOptionsField.GetKeyOptionsField(wcsKeyRead.CommonAccesses);

                // Only the first reservation code stored on the key is returned, together with the
                // room number, customer last name, expiry date and the two field strings built
                // above.
                keyAnswerMessage = new CFidelioKeyReadResponseMessage(
                                            keyReadRequestMessage
                                            , wcsKeyRead.ReservationCode[0]
                                            , CFidelioConfiguration.AnswerStatus.CommandOK
                                            , "Key Read OK"
                                            , wcsKeyRead.FirstyRoomNumber
                                            , wcsKeyRead.CustomerLastName
                                            , wcsKeyRead.ExpirationDate
                                            , keyOptions
                                            , suiteInfo);
            }
            else
            {
                // A failed read answers Retry with 'Card not present', empty fields and the
                // current time in the expiry slot.
                keyAnswerMessage = new CFidelioKeyReadResponseMessage(
                                        keyReadRequestMessage
                                        , string.Empty
                                        , CFidelioConfiguration.AnswerStatus.Retry
                                        , "Card not present"
                                        , string.Empty
                                        , string.Empty
                                        , DateTime.Now
                                        , string.Empty
                                        , string.Empty);
            }
            return keyAnswerMessage;
        }
    }
}
