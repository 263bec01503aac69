/*
 * Turns messages from a generic PMS into sequences of WCS commands for check-in, check-out,
 * creating and deleting reservations, and creating, deleting, modifying and reading keys.
 * ProcessEnterMessage is the entry point: it tests the concrete message type and calls the
 * matching private handler. Only the key handlers return a response for the PMS; the reservation
 * handlers log their outcome and return at most a boolean that the dispatcher discards. Most
 * handlers first look up the reservation by its code, then branch on whether it exists, is checked
 * in, already has keys or sits on another room, before they create, edit, delete, check in or
 * activate. The two static flags are passed to many commands, and GetCommonAccessesColl merges the
 * common-area choices in key messages with the configured defaults.
 */
using System;
using System.Collections.Generic;

using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;


namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection
{
    /// <summary>
    /// Holds no per-instance fields, so every caller of Instance works on the same behaviour; the
    /// only shared state is the two static flags, which nothing in this class assigns after
    /// initialisation.
    /// </summary>
    internal class CGenericPMSConnectionManager : IFileConnectionManager
    {
        /// <summary>
        /// Created by the static initializer; the private constructor below makes this the only
        /// instance.
        /// </summary>
        private static readonly CGenericPMSConnectionManager instance = new CGenericPMSConnectionManager();

        /// <summary>
        /// Read-only access point used by callers in place of a constructor.
        /// </summary>
        internal static CGenericPMSConnectionManager Instance { get { return instance; } }

        // Prevent instantiation from outside
        private CGenericPMSConnectionManager() { }

        /// <summary>
        /// For the four key messages the handler's response is returned. For check-in, check-out,
        /// create and delete reservation, and for any CGenericPMSBaseMessage subtype not tested
        /// below, the default-constructed response from the start of the method is returned
        /// unchanged. A message of any other type raises UnexpectedMessageWCSException; a null
        /// message reaches the same else branch, where message.GetType() throws before that
        /// exception can be built.
        /// </summary>
        public CGenericPMSKeyResponseInfoMessage ProcessEnterMessage(IFSMMessage message)
        {
            // The as cast gives null for a foreign type, and that null selects the exception
            // branch at the end.
            CGenericPMSBaseMessage msg = message as CGenericPMSBaseMessage;

            // Default answer, replaced only in the CreateKey, DeleteKey, ModifyKey and ReadKey
            // branches.
            CGenericPMSKeyResponseInfoMessage keyInfoMsg = new CGenericPMSKeyResponseInfoMessage();

            if (msg != null)
            {
                // The type tests run in order and the first match wins. Each branch casts with as
                // only after an is test has succeeded, so the cast result is not null inside the
                // branch.
                if (message is CGenericPMSCheckInMessage)
                {
                    CEventLogger.Instance.Debug("Try to manage a CheckIn Message from genericPMS ");
                    // Send CheckIn message
                    CGenericPMSCheckInMessage checkInMsg = message as CGenericPMSCheckInMessage;
                    // The boolean result is dropped, so a failed check-in does not change what is
                    // returned to the caller.
                    manageIncommingCheckInMessage(checkInMsg);
                }
                else if (message is CGenericPMSCheckOutMessage)
                {
                    CEventLogger.Instance.Debug("Try to manage a CheckOut Message from genericPMS ");
                    // Send CheckOut message
                    CGenericPMSCheckOutMessage checkOutMsg = message as CGenericPMSCheckOutMessage;
                    manageIncommingCheckOutMessage(checkOutMsg);
                }
                else if (message is CGenericPMSCreateReservationMessage)
                {
                    CEventLogger.Instance.Debug("Try to manage a CreateReservation Message from genericPMS ");
                    // Send CreateReservation message
                    CGenericPMSCreateReservationMessage createReservationMsg = message as CGenericPMSCreateReservationMessage;
                    manageIncommingCreateReservationMessage(createReservationMsg);
                }
                else if (message is CGenericPMSDeleteReservationMessage)
                {
                    CEventLogger.Instance.Debug("Try to manage a DeleteReservation Message from genericPMS ");
                    // Send DeleteReservation message
                    CGenericPMSDeleteReservationMessage deleteReservationMsg = message as CGenericPMSDeleteReservationMessage;
                    manageIncommingDeleteReservationMessage(deleteReservationMsg);
                }
                else if (message is CGenericPMSCreateKeyMessage)
                {
                    CEventLogger.Instance.Debug("Try to manage a CreateKey Message from genericPMS ");
                    // Send CreateKey message
                    CGenericPMSCreateKeyMessage createKeyMsg = message as CGenericPMSCreateKeyMessage;
                    // Key handlers build their own OK or KO response, and that response replaces
                    // the default one.
                    keyInfoMsg = manageIncommingCreateKeyMessage(createKeyMsg);

                }
                else if (message is CGenericPMSDeleteKeyMessage)
                {
                    CEventLogger.Instance.Debug("Try to manage a DeleteKey Message from genericPMS ");
                    // Send DeleteKey message
                    CGenericPMSDeleteKeyMessage deleteKeyMsg = message as CGenericPMSDeleteKeyMessage;
                    keyInfoMsg = manageIncommingDeleteKeyMessage(deleteKeyMsg);
                }
                else if (message is CGenericPMSModifyKeyMessage)
                {
                    CEventLogger.Instance.Debug("Try to manage a ModifyKey Message from genericPMS ");
                    // Send ModifyKey message
                    CGenericPMSModifyKeyMessage modifyKeyMsg = message as CGenericPMSModifyKeyMessage;
                    keyInfoMsg = manageIncommingModifyKeyMessage(modifyKeyMsg);
                }
                else if (message is CGenericPMSReadKeyMessage)
                {
                    CEventLogger.Instance.Debug("Try to manage a ReadKey Message from genericPMS ");
                    // Send ReadKey message
                    CGenericPMSReadKeyMessage readKeyMsg = message as CGenericPMSReadKeyMessage;
                    keyInfoMsg = manageIncommingReadKeyMessage(readKeyMsg);
                }
            }
            else
            {

                // The exception text carries the full type name of the message that was received.
                throw new UnexpectedMessageWCSException("Expected CGenericPMSBaseMessage and found: " + message.GetType().FullName);

            }
            // Callers get a response object on every path that does not throw, even when no key
            // handler ran.
            return keyInfoMsg;
        }
        /// <summary>
        /// Passed as the waiting flag to the activate, edit, delete, check-out and access commands.
        /// It starts as false and nothing here assigns it.
        /// </summary>
        private static bool s_isWriteWaiting = false;
        /// <summary>
        /// Given only to CWCSCreateKeyForReservationCommand; the list passed with it already
        /// contains the configured defaults, merged in by GetCommonAccessesColl.
        /// </summary>
        private static bool s_isAddDefaultCommonAccesses = false;
        /// <summary>
        /// Sends one activate command per entry of TagCodes, using the dictionary key as the tag
        /// code. It reads TagCodes as the earlier execute of the passed command left it. The result
        /// of each activation is not checked, so the trace line reports how many keys were
        /// attempted, not how many succeeded.
        /// </summary>
        private void activateKeysJustCreatedForReservation(CWCSGetReservationDataForReservationCommand wcsGetReservationDataForReservation)
        {
            foreach (KeyValuePair<string, List<string>> tagCodeCollection in wcsGetReservationDataForReservation.TagCodes)
            {
                // The card code is passed empty, so the tag code alone identifies the key to
                // activate.
                CWCSActivateKeyCommand wcsActivateKey = new CWCSActivateKeyCommand(string.Empty, tagCodeCollection.Key, s_isWriteWaiting);
                wcsActivateKey.execute();
            }
            CEventLogger.Instance.Trace("Tried to aactivate " + wcsGetReservationDataForReservation.TagCodes.Count.ToString() + " Keys");
            return;
        }

        /// <summary>
        /// Makes sure the reservation exists in the WCS, creating it from the check-in data when
        /// the lookup reports that it does not exist. If the room has changed, the reservation is
        /// moved by deleting and recreating it. It is then checked in when needed, its keys are
        /// activated, and when it already existed on the same room its data are updated. Returns
        /// false if the code is empty, if data needed for creation are missing, if creation fails,
        /// if the lookup fails for any other reason or if check-in fails. The dispatcher discards
        /// this value.
        /// </summary>
        private bool manageIncommingCheckInMessage(CGenericPMSCheckInMessage checkInMessage)
        {
            bool Result = true;
            // Becomes true only after a successful delete-and-recreate on another room. It forces
            // a new check-in and skips the final edit.
            bool recreateNecessary = false;
            // Becomes true when the reservation was created here from the check-in data. The final
            // edit is then skipped because the create already used those data.
            bool createNecessary = false;
            CWCSGetReservationDataForReservationCommand wcsGetReservationDataForReservation = null;
            // An empty reservation code stops processing before any WCS command is sent.
            if (!checkInMessage.ReservationCode.Equals(string.Empty))
            {
                wcsGetReservationDataForReservation = new CWCSGetReservationDataForReservationCommand(checkInMessage.ReservationCode.Value);
            }
            else
            {
                // The check-in is dropped because no reservation code can identify the guest's
                // reservation in the WCS.
                CEventLogger.Instance.Warning("Received a Check-In with ReservationCode not specified - Message ignored");
                return false;
            }
            CWCSGetRoomNumberByReservationCodeCommand wcsGetRoomNumberByReservationCode;
            // Only the "reservation does not exist" error can be recovered from. As the comment
            // below notes, this happens when a check-in arrives before its create-reservation
            // message. Any other error code ends the handler with false.
            if (!wcsGetReservationDataForReservation.execute())
            {
                if (wcsGetReservationDataForReservation.ErrorCode == (int)CWCSReadTerminalBusinessLogicErrors.READ_ERROR_RESERVATION_NOT_EXIST)
                {
                    // Full guest and stay data are checked only on this path, because they are
                    // needed to build a reservation from scratch. An existing reservation goes on
                    // without this check.
                    CValidityResponse answerValidity = checkInMessage.CheckValidity();
                    if (!answerValidity.Status)
                    {
                        CEventLogger.Instance.Warning("Chek-In of a Reservation not just created, " + answerValidity.Message + " missing data required - Messsage ignored");
                        return false;
                    }
                    // An empty time falls back to the configured default, and the time is then
                    // added to the date. For example, a date at midnight with no arrival time and
                    // a default of 14:00 gives that date at 14:00.
                    System.TimeSpan arrivalTime = checkInMessage.ArrivalTime.isEmpty() ? WCSConnectionManager.Instance.GetDefaultArrivalTime() : checkInMessage.ArrivalTime.GetTimeSpan();
                    System.TimeSpan departuteTime = checkInMessage.DepartureTime.isEmpty() ? WCSConnectionManager.Instance.GetDefaultDepartureTime() : checkInMessage.DepartureTime.GetTimeSpan();
                    System.DateTime dtArrivalDateTime = checkInMessage.ArrivalDate.GetDateTime().Add(arrivalTime);
                    System.DateTime dtDepartureDateTime = checkInMessage.DepartureDate.GetDateTime().Add(departuteTime);
                    // ToLongTimeString prints only the time of day, so the date part of these
                    // values does not appear in the log.
                    CEventLogger.Instance.Info(" Check-In - Guest Arrival Date and Time = " + dtArrivalDateTime.ToLongTimeString());
                    CEventLogger.Instance.Info(" Check-In - Guest Departure Date and Time = " + dtDepartureDateTime.ToLongTimeString());
                    // not found, it happens if a reservation is just created and a check-in arrives before the create reservation
                    CWCSCreateReservationCommand wcsCreateReservation = new CWCSCreateReservationCommand(
                        checkInMessage.RoomNumber.Value,
                        checkInMessage.Title.Value,
                        checkInMessage.FirstName.Value,
                        checkInMessage.Surname.Value,
                        checkInMessage.City.Value,
                        checkInMessage.CustomerID.Value,
                        dtArrivalDateTime,
                        dtDepartureDateTime,
                        checkInMessage.ReservationCode.Value, string.Empty);
                    // A failed create returns false before the room check and the check-in, so
                    // nothing else is sent for this message.
                    if (!wcsCreateReservation.execute())
                    {
                        CEventLogger.Instance.Warning("Create Reservation ended with unexpected error - Retry");
                        return false;
                    }
                }
                else
                {
                    CEventLogger.Instance.Warning("Get Reservation Data ended with unexpected error");
                    return false;
                }
                // Reached only after a successful creation. wcsGetReservationDataForReservation
                // still holds the state of the failed lookup, and that state is read below for
                // IsCheckedIn and TagCodes.
                createNecessary = true;
            }

            // Runs both for a reservation that was found and for one just created. If the room
            // lookup fails, the comparison is skipped and the current room is kept.
            wcsGetRoomNumberByReservationCode = new CWCSGetRoomNumberByReservationCodeCommand(checkInMessage.ReservationCode.Value);
            if (wcsGetRoomNumberByReservationCode.execute())
            {
                if (!wcsGetRoomNumberByReservationCode.RoomNumbers.Contains(checkInMessage.RoomNumber.Value))
                {
                    // Only true when both the delete and the create succeed. A failed step leaves
                    // it false, and the handler goes on as if the room were unchanged.
                    recreateNecessary = deleteAndRecreateReservation(checkInMessage);
                }
            }

            // Check-in runs if the earlier lookup saw the reservation as not checked in, or if the
            // reservation was just rebuilt, because the rebuilt one has not been checked in even
            // when the old one was.
            if (!wcsGetReservationDataForReservation.IsCheckedIn | recreateNecessary)
            {//nel caso la checkin fosse creata la chiavi non sarebero attivabile, deleteAndRecreateReservation perde la gestione delle chiavi
                // The room number comes from the message, so check-in targets the room the PMS
                // named, which after a recreate is the new room.
                CWCSCheckInCommand wcsCheckIn = new CWCSCheckInCommand(
                    checkInMessage.ReservationCode.Value,
                    checkInMessage.CustomerID.Value,
                    checkInMessage.FirstName.Value,
                    checkInMessage.Surname.Value,
                    checkInMessage.City.Value,
                    checkInMessage.RoomNumber.Value);

                // Check-In for specified room number and create CISA Key Cards
                if (wcsCheckIn.execute())
                {
                    // The keys activated are those listed by the lookup made before any delete and
                    // recreate. If check-in fails, the handler returns false and these keys stay
                    // inactive.
                    activateKeysJustCreatedForReservation(wcsGetReservationDataForReservation);


                }
                else
                {
                    // After a failed check-in the final edit is also skipped.
                    return false;
                }
            }

            // Only a reservation that already existed on the same room reaches this edit. It also
            // runs when the reservation was already checked in and the check-in block above was
            // skipped.
            if (!recreateNecessary && !createNecessary)
            {
                // Same time defaulting as on the creation path, so an edit and a creation from the
                // same message give the same arrival and departure.
                System.TimeSpan arrivalTime = checkInMessage.ArrivalTime.isEmpty() ?
                    WCSConnectionManager.Instance.GetDefaultArrivalTime() : checkInMessage.ArrivalTime.GetTimeSpan();
                System.TimeSpan departuteTime = checkInMessage.DepartureTime.isEmpty() ?
                    WCSConnectionManager.Instance.GetDefaultDepartureTime() : checkInMessage.DepartureTime.GetTimeSpan();
                System.DateTime dtArrivalDateTime = checkInMessage.ArrivalDate.GetDateTime().Add(arrivalTime);
                System.DateTime dtDepartureDateTime = checkInMessage.DepartureDate.GetDateTime().Add(departuteTime);

                // reservation exist
                // Edit Reservation Data
                CEventLogger.Instance.Trace("Try to edit data for reservation " + checkInMessage.ReservationCode.Value);

                // The customer code comes from the stored reservation, not from the message's
                // CustomerID, so the customer link in the WCS stays as it was.
                CWCSEditReservationCommand wcsEditReservation = new CWCSEditReservationCommand(
                    checkInMessage.ReservationCode.Value,
                    checkInMessage.RoomNumber.Value,
                    checkInMessage.FirstName.Value,
                    checkInMessage.Surname.Value,
                    checkInMessage.City.Value,
                    wcsGetReservationDataForReservation.CustomerCode,
                    dtArrivalDateTime,
                    dtDepartureDateTime,
                    s_isWriteWaiting);
                // The edit's result is not checked, so the method still returns true if it fails.
                wcsEditReservation.execute();

            }
            // Result is assigned only once, to true, so reaching this line always means success.
            return Result;
        }
        /// <summary>
        /// Takes the base room-data message type, so any message with reservation, guest and stay
        /// fields can be passed; the check-in handler calls it when the room has changed. It
        /// returns true only when both the delete and the new create succeed. If the delete fails,
        /// nothing is created. If the create fails, the old reservation is already gone.
        /// </summary>
        private bool deleteAndRecreateReservation(
            CGenericPMSRoomDataInfoMessage roomDataInfoMessage)
        {

            // Deletes by reservation code alone: room, guest and customer fields are passed empty.
            CWCSDeleteReservationCommand wcsCancReservation = new CWCSDeleteReservationCommand(
                    roomDataInfoMessage.ReservationCode.Value,
                    string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, s_isWriteWaiting);
            // The create is attempted only if this delete succeeded, so two reservations with the
            // same code are not left side by side.
            bool execResult = wcsCancReservation.execute();
            //reserve with new guest
            if (execResult)
            {
                // Arrival and departure are built as in the other handlers: date plus message
                // time, or plus the configured default when the time is empty.
                System.TimeSpan arrivalTime = roomDataInfoMessage.ArrivalTime.isEmpty() ?
                    WCSConnectionManager.Instance.GetDefaultArrivalTime() : roomDataInfoMessage.ArrivalTime.GetTimeSpan();
                System.TimeSpan departuteTime = roomDataInfoMessage.DepartureTime.isEmpty() ?
                    WCSConnectionManager.Instance.GetDefaultDepartureTime() : roomDataInfoMessage.DepartureTime.GetTimeSpan();
                System.DateTime dtArrivalDateTime = roomDataInfoMessage.ArrivalDate.GetDateTime().Add(arrivalTime);
                System.DateTime dtDepartureDateTime = roomDataInfoMessage.DepartureDate.GetDateTime().Add(departuteTime);

                // The new reservation reuses the old reservation code but takes the room, guest
                // and stay data from the message.
                CWCSCreateReservationCommand wcsCreateReservation = new CWCSCreateReservationCommand(
                    roomDataInfoMessage.RoomNumber.Value,
                    roomDataInfoMessage.Title.Value,
                    roomDataInfoMessage.FirstName.Value,
                    roomDataInfoMessage.Surname.Value,
                    roomDataInfoMessage.City.Value,
                    roomDataInfoMessage.CustomerID.Value,
                    dtArrivalDateTime,
                    dtDepartureDateTime,
                    roomDataInfoMessage.ReservationCode.Value, string.Empty);
                execResult = wcsCreateReservation.execute();

                if (!execResult)
                {
                    CEventLogger.Instance.Warning("Create Reservation ended with unexpected error - Retry");
                    return false;
                }
                else
                    return true;
            }
            else
                return execResult;
        }

        /// <summary>
        /// Picks one of three actions. A room-only message checks out the whole room. A checked-in
        /// reservation is checked out. A reservation that was never checked in is deleted instead.
        /// Invalid messages and failed lookups are only logged, and command results are not
        /// reported back.
        /// </summary>
        private void manageIncommingCheckOutMessage(CGenericPMSCheckOutMessage checkOutMessage)
        {
            CValidityResponse answerValidity = checkOutMessage.CheckValidity();
            // verifico le proprietà (ogni campo è un proprietà)
            if (answerValidity.Status)
            {
                CValidityResponse valid = checkOutMessage.CheckValidity();
                // se mi invia il numero di camera ma non il codice prenotazione, lancia il comando di checkout per la camera
                if (checkOutMessage.ReservationCode.isEmpty() && !checkOutMessage.RoomNumber.isEmpty())
                {
                    CEventLogger.Instance.Trace("Try to Check-Out Room " + checkOutMessage.RoomNumber.Value);


                    // Works on the room number alone, without identifying any reservation.
                    CWCSCheckOutRoomCommand wcsCheckOutRoom = new CWCSCheckOutRoomCommand(
                        checkOutMessage.RoomNumber.Value, s_isWriteWaiting);
                    wcsCheckOutRoom.execute();
                    return;
                }

                //otherwise retrive the reservation



                CWCSGetReservationDataForReservationCommand wcsGetReservationDataForReservation = null;

                // Looks up the reservation to learn from IsCheckedIn whether it should be checked
                // out or deleted.
                wcsGetReservationDataForReservation = new CWCSGetReservationDataForReservationCommand(checkOutMessage.ReservationCode.Value);

                if (wcsGetReservationDataForReservation.execute())
                {
                    //in case the reservation because the customer did not manage to CheckOut the related reservation
                    if (wcsGetReservationDataForReservation.IsCheckedIn)
                    {
                        CEventLogger.Instance.Trace("Try to Check-Out Reservation " + checkOutMessage.ReservationCode.Value);


                        // Check-out is addressed with the reservation code and the guest and room
                        // data from the message.
                        CWCSCheckOutCommand wcsCheckOut = new CWCSCheckOutCommand(
                            checkOutMessage.ReservationCode.Value,
                            checkOutMessage.CustomerID.Value,
                            checkOutMessage.FirstName.Value,
                            checkOutMessage.Surname.Value,
                            checkOutMessage.City.Value,
                            checkOutMessage.RoomNumber.Value,
                            s_isWriteWaiting);

                        // Check-Out from full property and check if customer is not last check-out in property
                        wcsCheckOut.execute();
                        return;
                    }
                    else
                    {
                        // delete the reservations
                        CEventLogger.Instance.Trace("Try to remove Reservation " + checkOutMessage.ReservationCode.Value);


                        // Unlike the delete in deleteAndRecreateReservation, this one passes every
                        // identifier from the message.
                        CWCSDeleteReservationCommand wcsDeleteReservation = new CWCSDeleteReservationCommand(
                            checkOutMessage.ReservationCode.Value,
                            checkOutMessage.RoomNumber.Value,
                            checkOutMessage.FirstName.Value,
                            checkOutMessage.Surname.Value,
                            checkOutMessage.City.Value,
                            checkOutMessage.CustomerID.Value,
                            s_isWriteWaiting);

                        wcsDeleteReservation.execute();
                        return;
                    }

                }
                else
                {
                    // When the lookup fails, neither check-out nor delete is sent, and the message
                    // has no further effect.
                    CEventLogger.Instance.Trace("Unable to Get Reservation Data " + checkOutMessage.ReservationCode.Value);
                }
            }
            else
            {
                // Logged at Error level, while an invalid create-reservation message is logged at
                // Info.
                CEventLogger.Instance.Error("Check-Out message Ignored - " + answerValidity.Message);
            }

        }

        /// <summary>
        /// Matches the message against any reservation that already has the same code. If none
        /// exists, one is created. If one exists that is not checked in and has keys, it is updated
        /// in place provided the room is unchanged. If one exists that is not checked in and has no
        /// keys, it is deleted and recreated. A checked-in reservation is left alone and false is
        /// returned. False also comes back when the message is invalid, when the lookup fails for
        /// another reason, or when creation fails; otherwise the result is true.
        /// </summary>
        private bool manageIncommingCreateReservationMessage(CGenericPMSCreateReservationMessage createReservationMessage)
        {
            CValidityResponse answerValidity = createReservationMessage.CheckValidity();
            if (!answerValidity.Status)
            {

                // Invalid create messages are logged at Info and dropped before any WCS lookup.
                CEventLogger.Instance.Info("Received a Create Reservation with " + answerValidity.Message + " Message ignored");
                return false;
            }
            bool recreateNecessary = false;
            // Declared with var, but its type is the same lookup command used by the other
            // handlers.
            var wcsGetReservationDataForReservation = new CWCSGetReservationDataForReservationCommand(createReservationMessage.ReservationCode.Value);
            

            if (!wcsGetReservationDataForReservation.execute())
            {
                // Only the "not exist" error leads to creation. Any other failure returns false
                // without sending any command that changes WCS data.
                if (wcsGetReservationDataForReservation.ErrorCode != (int)CWCSReadTerminalBusinessLogicErrors.READ_ERROR_RESERVATION_NOT_EXIST)
                {

                    CEventLogger.Instance.Warning("Create Reservation ended with unexpected error - Retry");
                    return false;
                }
                else recreateNecessary = true;
            }
            else
            {
                // Checked-in reservations go to the ignore branch at the end.
                if (!wcsGetReservationDataForReservation.IsCheckedIn)
                {
                    // A reservation that has keys is updated instead of deleted, so the keys it
                    // already has are kept.
                    if (wcsGetReservationDataForReservation.TagCodes != null && wcsGetReservationDataForReservation.TagCodes.Count > 0)
                    {

                        var wcsGetRoomNumberByReservationCode = new CWCSGetRoomNumberByReservationCodeCommand(createReservationMessage.ReservationCode.Value);
                        // The room cannot change for a reservation that has keys. If the room
                        // lookup fails or the room is not among the reservation's rooms, only the
                        // warning below is logged and the method still returns true.
                        if (wcsGetRoomNumberByReservationCode.execute() && wcsGetRoomNumberByReservationCode.RoomNumbers.Contains(createReservationMessage.RoomNumber.Value))
                        {

                            // Customer data are edited only when the first name, surname or city
                            // differ from the stored values.
                            if (!wcsGetReservationDataForReservation.CustomerFirstName.Equals(createReservationMessage.FirstName.Value) ||
                                !wcsGetReservationDataForReservation.CustomerSurName.Equals(createReservationMessage.Surname.Value) ||
                                !wcsGetReservationDataForReservation.CustomerCity.Equals(createReservationMessage.City.Value)
                                )
                            {
                                // The stored first name, surname and city identify the customer to
                                // change. The message's title, first name, surname and city are
                                // the new values.
                                CWCSEditDataCommand wcsEditCustomerData = new CWCSEditDataCommand(
                                    wcsGetReservationDataForReservation.CustomerFirstName,
                                    wcsGetReservationDataForReservation.CustomerSurName,
                                    wcsGetReservationDataForReservation.CustomerCity,
                                    string.Empty,
                                    createReservationMessage.Title.Value,
                                    createReservationMessage.FirstName.Value,
                                    createReservationMessage.Surname.Value,
                                    createReservationMessage.City.Value);
                                wcsEditCustomerData.execute();
                            }
                            //check if reservation dates are not modified
                            if (wcsGetReservationDataForReservation.ArrivalDate.Date.Equals(createReservationMessage.ArrivalDate.GetDateTime()) &&
                                wcsGetReservationDataForReservation.DepartureDate.Date.Equals(createReservationMessage.DepartureDate.GetDateTime()))
                            {

                            }
                            else
                            {
                                // Only on this path are full date-times rebuilt, from the
                                // message's dates plus its times or the defaults.
                                System.TimeSpan arrivalTime = createReservationMessage.ArrivalTime.isEmpty() ?
                                    WCSConnectionManager.Instance.GetDefaultArrivalTime() : createReservationMessage.ArrivalTime.GetTimeSpan();
                                System.TimeSpan departuteTime = createReservationMessage.DepartureTime.isEmpty() ?
                                    WCSConnectionManager.Instance.GetDefaultDepartureTime() : createReservationMessage.DepartureTime.GetTimeSpan();
                                System.DateTime dtArrivalDateTime = createReservationMessage.ArrivalDate.GetDateTime().Add(arrivalTime);
                                System.DateTime dtDepartureDateTime = createReservationMessage.DepartureDate.GetDateTime().Add(departuteTime);
                                // Unlike the edit at the end of the check-in handler, this one
                                // takes the customer ID from the message.
                                CWCSEditReservationCommand wcsEditReservation = new CWCSEditReservationCommand(
                                    createReservationMessage.ReservationCode.Value,
                                    createReservationMessage.RoomNumber.Value,
                                    createReservationMessage.FirstName.Value,
                                    createReservationMessage.Surname.Value,
                                    createReservationMessage.City.Value,
                                    createReservationMessage.CustomerID.Value,
                                    dtArrivalDateTime,
                                    dtDepartureDateTime,
                                    s_isWriteWaiting);
                                wcsEditReservation.execute();
                            }

                        }
                        else
                        {
                            // Logged but not reported as a failure; the method goes on and returns
                            // true.
                            CEventLogger.Instance.Warning("This reservation has just associated keys, is not possible to move the room.");
                        }
                    }
                    else
                    {
                        // delete the reservation


                        CEventLogger.Instance.Trace("A reservation with the same reservation code just exist, try to delete and recreate it");


                        // Deletes by code only. The result is not checked, so recreation is
                        // attempted below even if this delete failed.
                        CWCSDeleteReservationCommand wcsDeleteReservation = new CWCSDeleteReservationCommand(
                            createReservationMessage.ReservationCode.Value,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, s_isWriteWaiting);
                        wcsDeleteReservation.execute();
                        // Sends the handler into the shared creation step below.
                        recreateNecessary = true;
                    }
                }
                else
                {
                    // reservation already exist
                    CEventLogger.Instance.Info("Try to Create Reservation Just Checked-In - Ignore message");
                    // A reservation that is already checked in is not touched, whatever the
                    // message contains.
                    return false;
                }
            }



            // Shared creation step for the "not found" case and the "delete and recreate" case.
            // The result of the create becomes the method's result.
            if (recreateNecessary)
            {
                //retry the recreation

                System.TimeSpan arrivalTime = createReservationMessage.ArrivalTime.isEmpty() ?
                    WCSConnectionManager.Instance.GetDefaultArrivalTime() : createReservationMessage.ArrivalTime.GetTimeSpan();
                System.TimeSpan departuteTime = createReservationMessage.DepartureTime.isEmpty() ?
                    WCSConnectionManager.Instance.GetDefaultDepartureTime() : createReservationMessage.DepartureTime.GetTimeSpan();
                System.DateTime dtArrivalDateTime = createReservationMessage.ArrivalDate.GetDateTime().Add(arrivalTime);
                System.DateTime dtDepartureDateTime = createReservationMessage.DepartureDate.GetDateTime().Add(departuteTime);

                // reservation does not exist
                // make new Reservation
                CWCSCreateReservationCommand wcsCreateReservation = new CWCSCreateReservationCommand(
                    createReservationMessage.RoomNumber.Value,
                    createReservationMessage.Title.Value,
                    createReservationMessage.FirstName.Value,
                    createReservationMessage.Surname.Value,
                    createReservationMessage.City.Value,
                    createReservationMessage.CustomerID.Value,
                    dtArrivalDateTime,
                    dtDepartureDateTime,
                    createReservationMessage.ReservationCode.Value, string.Empty);
                if (wcsCreateReservation.execute())
                    return true;
                else
                    return false;
            }
            else
                return true;
        }
        /// <summary>
        /// A checked-in reservation is checked out instead of deleted, and the method returns.
        /// Otherwise the reservation is deleted using every identifier from the message. Invalid
        /// messages are logged at Error and dropped.
        /// </summary>
        private void manageIncommingDeleteReservationMessage(CGenericPMSDeleteReservationMessage deleteReservationMessage)
        {
            CValidityResponse answerValidity = deleteReservationMessage.CheckValidity();
            // verifico le proprietà (ogni campo è un proprietà)
            if (answerValidity.Status)
            {
                // se mi invia il codice prenotazione lanciamo la cancellazione
                CWCSGetReservationDataForReservationCommand wcsGetReservationData = new CWCSGetReservationDataForReservationCommand(
                    deleteReservationMessage.ReservationCode.Value);
                
                // The lookup's own result is not tested. Only IsCheckedIn, as execute left it,
                // chooses the branch.
                wcsGetReservationData.execute();
                if (wcsGetReservationData.IsCheckedIn)
                {
                    CEventLogger.Instance.Trace("Check-Out to Delete Reservation");
                    // Check-Out from full property and check if customer is not last check-out in property
                    CWCSCheckOutCommand checkOut = new CWCSCheckOutCommand(
                        deleteReservationMessage.ReservationCode.Value,
                        deleteReservationMessage.CustomerID.Value,
                        deleteReservationMessage.FirstName.Value,
                        deleteReservationMessage.Surname.Value,
                        deleteReservationMessage.City.Value,
                        deleteReservationMessage.RoomNumber.Value,
                        s_isWriteWaiting);

                    // Returns after the check-out, so a checked-in reservation receives no delete
                    // command from this message.
                    checkOut.execute();
                    return;
                }
                else
                {
                    CEventLogger.Instance.Trace("Try to Delete Reservation " + deleteReservationMessage.ReservationCode.Value);
                }


                // Sent whether or not the lookup above succeeded.
                CWCSDeleteReservationCommand wcsDeleteReservation = new CWCSDeleteReservationCommand(
                    deleteReservationMessage.ReservationCode.Value,
                    deleteReservationMessage.RoomNumber.Value,
                    deleteReservationMessage.FirstName.Value,
                    deleteReservationMessage.Surname.Value,
                    deleteReservationMessage.City.Value,
                    deleteReservationMessage.CustomerID.Value,
                    s_isWriteWaiting);
                wcsDeleteReservation.execute();
            }
            else
            {
                CEventLogger.Instance.Error("Received a Delete Reservation with " + answerValidity.Message + " Message ignored");
            }
        }
        /// <summary>
        /// Builds the list of common-access keys to put on a key from the configured PMS common
        /// areas and the per-area flags in the message. The flags are written onto the
        /// PMSCommonArea objects from GetPMSCommonAccessesBehaviorCollCommonArea, and
        /// SelectedByDefault may be cleared. When more than one area of type PMS_CATEGORY is
        /// selected, it returns null and sets MultipleCategorySelectedByPMS.
        /// </summary>
        private List<string> GetCommonAccessesColl(
         Dictionary<string, string> commonAreasInKeyMessageColl,
         out bool MultipleCategorySelectedByPMS)
        {
            List<string> commonAccessesList = new List<string>();
            // Keyed by common-area identifier. Each value carries SelectedByDefault,
            // SelectedByPMS, UnselectedByPMS and TypeEnvironment, which the rest of this method
            // reads and sets.
            Dictionary<string, PMSCommonArea> PMSCommonAreasColl = WCSConnectionManager.Instance.GetPMSCommonAccessesBehaviorCollCommonArea(); //propagation of default CommonAccesses
            // Set to false before the loop, so it is true only when the category check below
            // fails.
            MultipleCategorySelectedByPMS = false;
            // Counts the PMS_CATEGORY areas the message selects; at most one is accepted.
            int totalNumberAccessAsCategory= 0;
            //read the common accesses/areas present in GenericPMSKeyMessage.CommonAreas
            foreach (var commonAreasInKeyMessage in commonAreasInKeyMessageColl)
            {
                
                //all the key message in PMS contains in CommonAreas all the configured common-areas with relevant status 
                //0 if the correspondent area was present in the markup in the PMS markup
                //1 if the correspondent area was selected in the markup in the PMS markup
                //former qualification in NoVisible, VisibleButNotSelected/UnSelected,Selected options in the markup have been changed in the SCELTE field in the markup due markups allignement to PXP
                //then following implementaion has been changed accordingly
                if (PMSCommonAreasColl.ContainsKey(commonAreasInKeyMessage.Key))
                {
                    //if community key is not identified or selected is skipped
                    
                    switch (commonAreasInKeyMessage.Value)
                    {


                        // A single space means the area is not marked; its configured default
                        // applies as it is.
                        case " " :
                            {
                                break;
                            }
                        // 0 marks the area as unselected by the PMS, which overrides
                        // SelectedByDefault in the final filter.
                        case "0":
                            {
                                PMSCommonAreasColl[commonAreasInKeyMessage.Key].UnselectedByPMS = true;
                                break;
                            }
                        // 1 and any value not matched above count as selected. A selected category
                        // also raises the category counter.
                        case "1":
                        default:
                            {
                                PMSCommonAreasColl[commonAreasInKeyMessage.Key].SelectedByPMS = true;
                                // Only category areas are counted, so any number of plain common
                                // areas can be selected together.
                                if (PMSCommonAreasColl[commonAreasInKeyMessage.Key].TypeEnvironment == BIG.Static.Enum.EnvironmentType.PMS_CATEGORY)
                                    totalNumberAccessAsCategory++;
                                break;
                            }
                    }
                    
                }
                else
                    CEventLogger.Instance.Warning("Common Areas Field specifies a Common Area not configured: " + commonAreasInKeyMessage.Key);
            }
            //further checks
            /*generare un false a livello applicativo se la chiave generata dal PMS ha nel campo CommunityKeyInfo piu di una category selezionate
             * (per questo ok esiste il flag tuttavia il PMS deve anticipare la stessa info anche giocando con i flag del campo delle commonAccesses) */
            if (totalNumberAccessAsCategory>1)
            {
                // For example, two PMS_CATEGORY areas marked 1 give a count of 2, so the caller
                // gets a null list and the flag set.
                MultipleCategorySelectedByPMS = true;
                return null;
                
            }
            //eliminare la default category nel caso quella effettuva sia diversa da quella effetiva
            if (totalNumberAccessAsCategory ==1)
            {
                // With exactly one category chosen by the PMS, default categories are cleared so
                // the key is left with that one category. If the chosen category is also a
                // default, its SelectedByPMS flag still keeps it in the list. Non-category
                // defaults are not changed.
                foreach (var commonAccessInfo in PMSCommonAreasColl)
                {
                    if (commonAccessInfo.Value.SelectedByDefault && commonAccessInfo.Value.TypeEnvironment == BIG.Static.Enum.EnvironmentType.PMS_CATEGORY)
                        commonAccessInfo.Value.SelectedByDefault = false;
                }
            }

            foreach (var commonAccessInfo in PMSCommonAreasColl)
            {
                // An area goes in if the PMS selected it, or if it is a default the PMS did not
                // mark with 0. For example, an unmarked default is included, a default marked 0 is
                // left out, and a non-default marked 1 is included.
                if ((commonAccessInfo.Value.SelectedByDefault && !commonAccessInfo.Value.UnselectedByPMS) || commonAccessInfo.Value.SelectedByPMS)
                    commonAccessesList.Add(commonAccessInfo.Key);
            }
            // Entries appear in the order the configured dictionary enumerates them, not in the
            // order of the message.
            return commonAccessesList;
        }
        /// <summary>
        /// Handles a valid message once the reservation lookup succeeds, along one of two paths. If
        /// a card code names one of the reservation's keys, that key is duplicated, the copy is
        /// written on the message's terminal, its UID is read, and it is activated if the
        /// reservation is checked in. Without a card code, a new key is created with an expiry
        /// based on departure and with the merged common accesses, then activated if the
        /// reservation is checked in. When a step fails after a key exists, a delete of that key is
        /// queued and runs just before returning.
        /// </summary>
        private CGenericPMSKeyResponseInfoMessage manageIncommingCreateKeyMessage(CGenericPMSCreateKeyMessage createKeyMessage)
        {
            bool result = false;
            CGenericPMSKeyResponseInfoMessage keyResponse = new CGenericPMSKeyResponseInfoMessage();
            // Cleanup commands gathered while the key is built. They run at the end, after the
            // response is chosen, and their results do not change it.
            List<CWCSAbstractCommand> reservCommands = new List<CWCSAbstractCommand>();
            CWCSAbstractGetReservationDataCommand wcsGetReservationDataForReservation = null;
            // An invalid message is answered KO with the validity text, before any WCS command is
            // sent.
            CValidityResponse answerValidity = createKeyMessage.CheckValidity();
            if (answerValidity.Status)
            {
                wcsGetReservationDataForReservation = new CWCSGetReservationDataForReservationCommand(createKeyMessage.ReservationCode.Value);
            }
            else
            {
                keyResponse = new CGenericPMSKeyResponseInfoMessage(createKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, answerValidity.Message);
                return keyResponse;
            }
            // If the reservation cannot be found, the method skips both paths and answers
            // "Impossible To Find reservation".
            result = wcsGetReservationDataForReservation.execute();
            if (result)
            {
                // A null, null-valued or empty card code selects the new-key path.
                if (createKeyMessage.CardCode != null && createKeyMessage.CardCode.Value != null &&
                     createKeyMessage.CardCode.Value != "")
                {
                    string tagCode = createKeyMessage.CardCode.Value;
                    // The card code must be one of this reservation's tag codes; a key of another
                    // reservation is answered with KO.
                    if (wcsGetReservationDataForReservation.TagCodes.ContainsKey(tagCode))
                    {
                        // The card code is passed empty and the existing tag code identifies the
                        // key to copy.
                        CWCSDuplicateKeyCommand wcsDuplicateKey = new CWCSDuplicateKeyCommand(string.Empty, tagCode);
                        result = wcsDuplicateKey.execute();
                        if (result)
                        {
                            // The copy is written with its new card and tag codes on the terminal
                            // named in the message.
                            CWCSWriteKeyCommand wcsWriteKey = new CWCSWriteKeyCommand(
                           wcsDuplicateKey.NewCardCode,
                           wcsDuplicateKey.NewTagCode,
                           createKeyMessage.TerminalID.Value);

                            // Register the new Key Card on CISA database and make it available to write on Melveto terminal
                            result = wcsWriteKey.execute();

                            if (result)
                            {
                                CWCSGetCardUIDCommand cardUIDCommand = new CWCSGetCardUIDCommand(wcsDuplicateKey.NewCardCode, wcsDuplicateKey.NewTagCode);
                                // The UID read here is what the response carries, not the tag
                                // code. Only IsCheckedIn decides whether activation follows.
                                result = cardUIDCommand.execute();
                                if (wcsGetReservationDataForReservation.IsCheckedIn)
                                {
                                    // Activation happens only if the reservation is checked in.
                                    // Otherwise the key waits for check-in, which in turn
                                    // activates the reservation's keys.
                                    CWCSActivateKeyCommand wcsActivateKey = new CWCSActivateKeyCommand(string.Empty, wcsDuplicateKey.NewTagCode, s_isWriteWaiting);
                                    result = wcsActivateKey.execute();
                                    if (result)
                                    {
                                        // Responses for a duplicated key pass an empty
                                        // common-areas field.
                                        keyResponse = new CGenericPMSKeyResponseInfoMessage(createKeyMessage, CGenericPMSConfiguration.AnswerStatus.OK, "Key created and activated", cardUIDCommand.TagUID, createKeyMessage.RoomNumber.Value, createKeyMessage.ReservationCode.Value, "", createKeyMessage.TerminalID.Value);

                                    }
                                    else
                                    {
                                        // When activation fails, the new key is queued for
                                        // deletion and the PMS gets KO.
                                        CWCSDeleteKeyCommand wcsIProgrammingOfActivationFailedDeleteKey = new CWCSDeleteKeyCommand(string.Empty, wcsDuplicateKey.NewTagCode, s_isWriteWaiting);
                                        reservCommands.Add(wcsIProgrammingOfActivationFailedDeleteKey);
                                        keyResponse = new CGenericPMSKeyResponseInfoMessage(createKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Key canceled due to error in activation");
                                    }
                                }
                                else
                                {
                                    keyResponse = new CGenericPMSKeyResponseInfoMessage(createKeyMessage, CGenericPMSConfiguration.AnswerStatus.OK, "Key created, check-in waiting for activ.", cardUIDCommand.TagUID, createKeyMessage.RoomNumber.Value, createKeyMessage.ReservationCode.Value, "", createKeyMessage.TerminalID.Value);

                                }
                            }
                            else
                            {
                                // When the write fails, the copy is also queued for deletion. The
                                // KO text is the same one used for an activation failure.
                                CWCSDeleteKeyCommand wcsryWritingFailedDeldeleteKey = new CWCSDeleteKeyCommand(string.Empty, wcsDuplicateKey.NewTagCode, s_isWriteWaiting);
                                reservCommands.Add(wcsryWritingFailedDeldeleteKey);
                                keyResponse = new CGenericPMSKeyResponseInfoMessage(createKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Key canceled due to error in activation");
                            }

                        }
                        else
                        {
                            keyResponse = new CGenericPMSKeyResponseInfoMessage(createKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Some error prevented key creation");
                        }

                    }
                    else
                    {
                        // The text shows the card code from the message, looked up as a tag code
                        // of the reservation.
                        keyResponse = new CGenericPMSKeyResponseInfoMessage(createKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Unable to find card with UID " + tagCode);

                    }
                }
                else
                {
                    // The message's departure date is used unless it is not later than now; in
                    // that case the reservation's stored departure date takes its place.
                    DateTime departureDateTime = createKeyMessage.DepartureDate.GetDateTime();
                    if (departureDateTime.CompareTo(System.DateTime.Now) <= 0)
                        departureDateTime = wcsGetReservationDataForReservation.DepartureDate;


                    // The time of day is then replaced by the message's departure time or the
                    // default. For example, a message departure already past, a stored departure
                    // at 11:00, no message time and a default of 10:00 give the stored date at
                    // 10:00.
                    departureDateTime = departureDateTime.Date.Add(createKeyMessage.DepartureTime.isEmpty() ?
                        WCSConnectionManager.Instance.GetDefaultDepartureTime() : createKeyMessage.DepartureTime.GetTimeSpan());
                    System.Collections.Generic.List<string> commonAccessesList = null;


                    //read the common accesses/areas present in GenericPMSKeyMessage.CommonAreas
                    bool MultipleCategorySelectedByPMS;
                    // The merged list goes to the create command and is also turned back into the
                    // response's common-areas field.
                    commonAccessesList = GetCommonAccessesColl(createKeyMessage.CommonAreas.GetCommonAreasList(), out MultipleCategorySelectedByPMS);
                    if(MultipleCategorySelectedByPMS)
                    {
                        // No key is created when the PMS selects more than one category, so
                        // nothing is queued for cleanup.
                        keyResponse = new CGenericPMSKeyResponseInfoMessage(createKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "PMS request with >1 CISA category!");
                    }
                    else
                    { 
                        CWCSCreateKeyForReservationCommand wcsCreateKey = new CWCSCreateKeyForReservationCommand(createKeyMessage.ReservationCode.Value,
                        string.Empty, departureDateTime, createKeyMessage.TerminalID.Value, s_isAddDefaultCommonAccesses, commonAccessesList);

                        // The new tag code is read later from wcsCreateKey.TagCode for activation,
                        // for the response or for cleanup.
                        result = wcsCreateKey.execute();
                        if (result)
                        {
                            // The format prints weekday, month name, day, year and 24-hour time.
                            CEventLogger.Instance.Info("Key created with Expiration Date = " + departureDateTime.ToString("dddd, MMMM dd yyyy - HH:mm"));
                            if (result)
                            {
                                // Turns the list back into the PMS field format for the response.
                                string areaAccessField = CGenericPMSCommonAccessesField.GetCommonAccessesField(commonAccessesList);
                                if (wcsGetReservationDataForReservation.IsCheckedIn)
                                {
                                    // As on the duplicate path, activation depends only on
                                    // IsCheckedIn from the initial lookup.
                                    CWCSActivateKeyCommand wcsActivateKey = new CWCSActivateKeyCommand(string.Empty, wcsCreateKey.TagCode, s_isWriteWaiting);
                                    result = wcsActivateKey.execute();
                                    if (result)
                                    {
                                        keyResponse = new CGenericPMSKeyResponseInfoMessage(createKeyMessage, CGenericPMSConfiguration.AnswerStatus.OK, "Key created and activated", wcsCreateKey.TagCode, createKeyMessage.RoomNumber.Value, createKeyMessage.ReservationCode.Value, areaAccessField, createKeyMessage.TerminalID.Value);
                                    }
                                    else
                                    {
                                        CWCSDeleteKeyCommand wcsIProgrammingOfActivationFailedDeleteKey = new CWCSDeleteKeyCommand(string.Empty, wcsCreateKey.TagCode, s_isWriteWaiting);
                                        reservCommands.Add(wcsIProgrammingOfActivationFailedDeleteKey);
                                        keyResponse = new CGenericPMSKeyResponseInfoMessage(createKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Key canceled due to error in activation");
                                    }
                                }
                                else
                                {
                                    // OK without activation: the key exists but stays inactive
                                    // until a later check-in.
                                    keyResponse = new CGenericPMSKeyResponseInfoMessage(createKeyMessage, CGenericPMSConfiguration.AnswerStatus.OK, "Key created, check-in waiting for activ.", wcsCreateKey.TagCode, createKeyMessage.RoomNumber.Value, createKeyMessage.ReservationCode.Value, areaAccessField, createKeyMessage.TerminalID.Value);
                                }

                            }
                            else
                            {
                                keyResponse = new CGenericPMSKeyResponseInfoMessage(createKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Error in add access to key created");
                            }
                        }
                        else
                        {
                            // Even when creation fails, a delete is queued for whatever tag code
                            // the create command reports.
                            CWCSDeleteKeyCommand wcsryWritingFailedDeldeleteKey = new CWCSDeleteKeyCommand(string.Empty, wcsCreateKey.TagCode, s_isWriteWaiting);
                            reservCommands.Add(wcsryWritingFailedDeldeleteKey);
                            keyResponse = new CGenericPMSKeyResponseInfoMessage(createKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Some error prevented key creation");
                        }
                    }
                }

            }
            else
            {
                // The lookup failed before any key was made, so nothing is queued.
                keyResponse = new CGenericPMSKeyResponseInfoMessage(createKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Impossible To Find reservation");
            }

            // Cleanup runs in the order queued; each path above queues at most one delete.
            foreach (var command in reservCommands)
            {
                command.execute();
            }

            // On the paths above, keyResponse is replaced by an OK or KO response, and this object
            // is what the dispatcher returns.
            return keyResponse;
        }

        /// <summary>
        /// Chooses which key to delete. With a terminal ID, the card on that terminal is read and
        /// deleted. If that read fails, a non-empty card code from the message is used instead.
        /// Without a terminal ID, the card code is used directly. Only the terminal path returns
        /// full key details; the card-code paths answer with status and text only.
        /// </summary>
        private CGenericPMSKeyResponseInfoMessage manageIncommingDeleteKeyMessage(CGenericPMSDeleteKeyMessage deletKeyMessage)
        {
            CGenericPMSKeyResponseInfoMessage keyResponse = null;
            CValidityResponse answerValidity = deletKeyMessage.CheckValidity();
            bool result = false;
            if (answerValidity.Status)
            {
                // Tento per primo la strada tramite terminalId
                if (!deletKeyMessage.TerminalID.isEmpty())
                {
                    // Reads the card now on the given terminal to find its tag code.
                    CWCSReadKeyCommand wcsReadKey = new CWCSReadKeyCommand(deletKeyMessage.TerminalID.Value);
                    result = wcsReadKey.execute();
                    if (result)
                    {
                        // Deletes the tag code just read from the card, not the one in the
                        // message.
                        CWCSDeleteKeyCommand wcsDeleteKey = new CWCSDeleteKeyCommand(string.Empty, wcsReadKey.TagCode, s_isWriteWaiting);
                        if (wcsDeleteKey.execute())
                        {
                            // The room, reservation and common areas in this response are echoed
                            // from the message, not read from the card.
                            keyResponse = new CGenericPMSKeyResponseInfoMessage(deletKeyMessage, CGenericPMSConfiguration.AnswerStatus.OK, "Deleted key present in terminal: " + deletKeyMessage.TerminalID.Value,
                            wcsReadKey.TagCode, deletKeyMessage.RoomNumber.Value, deletKeyMessage.ReservationCode.Value, deletKeyMessage.CommonAreas.Value, deletKeyMessage.TerminalID.Value);
                        }
                        else
                        {
                            keyResponse = new CGenericPMSKeyResponseInfoMessage(deletKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Unable to Deleted key present in terminal: " + deletKeyMessage.TerminalID.Value);
                        }
                    }
                    else if (!deletKeyMessage.CardCode.Value.Equals(string.Empty))
                    {
                        CWCSDeleteKeyCommand wcsDeleteKey = new CWCSDeleteKeyCommand(string.Empty, deletKeyMessage.CardCode.Value, s_isWriteWaiting);
                        if (wcsDeleteKey.execute())
                        {
                            keyResponse = new CGenericPMSKeyResponseInfoMessage(deletKeyMessage, CGenericPMSConfiguration.AnswerStatus.OK, "Deleted with code: " + deletKeyMessage.CardCode.Value);
                        }
                        else
                        {
                            keyResponse = new CGenericPMSKeyResponseInfoMessage(deletKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Unable to Deleted key with code: " + deletKeyMessage.CardCode.Value);
                        }
                    }
                    else
                    {
                        // Both the terminal read and the card-code fallback were unavailable.
                        keyResponse = new CGenericPMSKeyResponseInfoMessage(deletKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Cannot find Card in terminal: " + deletKeyMessage.TerminalID.Value);
                    }

                }
                else
                {
                    // Without a terminal ID the message's card code is used, with no test for
                    // emptiness.
                    CWCSDeleteKeyCommand wcsDeleteKey = new CWCSDeleteKeyCommand(string.Empty, deletKeyMessage.CardCode.Value, s_isWriteWaiting);
                    if (wcsDeleteKey.execute())
                    {
                        keyResponse = new CGenericPMSKeyResponseInfoMessage(deletKeyMessage, CGenericPMSConfiguration.AnswerStatus.OK, "Deleted with code: " + deletKeyMessage.CardCode.Value);
                    }
                    else
                    {
                        keyResponse = new CGenericPMSKeyResponseInfoMessage(deletKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Unable to Deleted key with code: " + deletKeyMessage.CardCode.Value);
                    }
                }
            }
            else
            {
                // An invalid message is answered KO with the text from CheckValidity.
                keyResponse = new CGenericPMSKeyResponseInfoMessage(deletKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, answerValidity.Message);
            }
            return keyResponse;
        }

        /// <summary>
        /// Requires the card code to be a key of the reservation and the room to belong to it. The
        /// key's accesses are then made to match the message. Current accesses that were not
        /// requested are removed when they appear in the WCS-to-PMS map. Requested accesses the key
        /// lacks are added. The card is rewritten only when a command reports that a rewrite is
        /// needed and a terminal ID is given. Each failed precondition answers KO with its own
        /// text.
        /// </summary>
        private CGenericPMSKeyResponseInfoMessage manageIncommingModifyKeyMessage(CGenericPMSModifyKeyMessage modifyKeyMessage)
        {
            CGenericPMSKeyResponseInfoMessage keyResponse = null;
            CValidityResponse answerValidity = modifyKeyMessage.CheckValidity();
            if (answerValidity.Status)
            {
                // The card code from the message is used as the tag code for every command below.
                string tagCode = modifyKeyMessage.CardCode.Value;
                CWCSGetReservationDataForReservationCommand wcsGetReservationData = new CWCSGetReservationDataForReservationCommand(
                    modifyKeyMessage.ReservationCode.Value);
                if (wcsGetReservationData.execute())
                {
                    // Keys of other reservations are refused with "CardCode not found".
                    if (wcsGetReservationData.TagCodes.ContainsKey(tagCode))
                    {
                        CWCSGetRoomNumberByReservationCodeCommand wcsGetRoomNumbers = new CWCSGetRoomNumberByReservationCodeCommand
                            (modifyKeyMessage.ReservationCode.Value);
                        if (wcsGetRoomNumbers.execute())
                        {
                            // The room must be one of the reservation's rooms, so a modify cannot
                            // move a key to another reservation's room.
                            if (wcsGetRoomNumbers.RoomNumbers.Contains(modifyKeyMessage.RoomNumber.Value))
                            {
                                // Maps WCS access names to PMS names. Only accesses in this map
                                // may be removed, so accesses known only to the WCS stay on the
                                // key.
                                Dictionary<string, string> wcsToPMSCommonAccessesColl = WCSConnectionManager.Instance.GetWCSToPMSCommonAccessesColl();

                                // Edit CommonAccesses for the key
                               
                                bool MultipleCategorySelectedByPMS;
                                // The category flag from this call is not tested on this path.
                                List<string> commonAccessesCollToBeWritten = GetCommonAccessesColl(modifyKeyMessage.CommonAreas.GetCommonAreasList(),out MultipleCategorySelectedByPMS);                               
                                // Translated into WCS names so the entries can be compared with
                                // the key's current accesses.
                                System.Collections.Generic.List<string> WCSCommonAccessesColl = WCSConnectionManager.Instance.GetCommonAccessAsKnownInWcsColl(commonAccessesCollToBeWritten);

                                // For a tag code, TagCodes holds the accesses that are currently
                                // on that key.
                                System.Collections.Generic.List<string> oldTagCodes = wcsGetReservationData.TagCodes[tagCode];

                                bool rewriteNecessary = false;
                                CWCSRemoveAccessToKeyCommand wcsRemoveAccessToKey;
                                // Removing each current access from the requested list leaves only
                                // the accesses that still need to be added. For example, with
                                // current A,B and requested B,C: B is dropped from the request, A
                                // is removed from the key if it is mapped, and C is then added.
                                foreach (var accessToBeRemoved in oldTagCodes)
                                {
                                    if (!WCSCommonAccessesColl.Remove(accessToBeRemoved))
                                    {// se non è presente devo cercarlo tra quelli che so a priori che invierà il pms e che noi gestiamo
                                        if (wcsToPMSCommonAccessesColl.ContainsKey(accessToBeRemoved))
                                        {
                                            wcsRemoveAccessToKey = new CWCSRemoveAccessToKeyCommand(string.Empty, tagCode, accessToBeRemoved, s_isWriteWaiting);
                                            wcsRemoveAccessToKey.execute();
                                            // A single command that asks for a rewrite is enough,
                                            // hence the OR-assignment.
                                            rewriteNecessary |= wcsRemoveAccessToKey.CISARewriteCard;
                                        }
                                    }
                                }
                                // If every requested access was already present, no add command is
                                // sent.
                                if (WCSCommonAccessesColl.Count > 0)
                                {
                                    CWCSAddAccessToKeyCommand wcsAddAccessToKey;
                                    foreach (var accessToBeAdded in WCSCommonAccessesColl)
                                    {
                                        wcsAddAccessToKey = new CWCSAddAccessToKeyCommand(string.Empty, tagCode, accessToBeAdded, s_isWriteWaiting);
                                        wcsAddAccessToKey.execute();
                                        rewriteNecessary |= wcsAddAccessToKey.CISARewriteCard;
                                    }
                                }

                                // Without a terminal ID the modify is answered OK even when a
                                // rewrite was asked for.
                                if (rewriteNecessary &&
                                    modifyKeyMessage.TerminalID != null && modifyKeyMessage.TerminalID.Value != null && modifyKeyMessage.TerminalID.Value != "")
                                {
                                    // The card code is passed empty and the tag code identifies
                                    // the key to rewrite on the terminal.
                                    CWCSWriteKeyCommand wcsWriteKey = new CWCSWriteKeyCommand(
                                        string.Empty,
                                        tagCode,
                                        modifyKeyMessage.TerminalID.Value);

                                    if (wcsWriteKey.execute())
                                    {
                                        keyResponse = new CGenericPMSKeyResponseInfoMessage(modifyKeyMessage, CGenericPMSConfiguration.AnswerStatus.OK, "Key modified");
                                    }
                                    else
                                    {
                                        keyResponse = new CGenericPMSKeyResponseInfoMessage(modifyKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Unable to rewrite CISA Key");
                                    }
                                }
                                else
                                {
                                    // Also covers the case where no command asked for a rewrite.
                                    keyResponse = new CGenericPMSKeyResponseInfoMessage(modifyKeyMessage, CGenericPMSConfiguration.AnswerStatus.OK, "Key modified");
                                }
                            }
                            else
                            {
                                keyResponse = new CGenericPMSKeyResponseInfoMessage(modifyKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Room does not pertains to the reservation");
                            }
                        }
                        else
                        {
                            keyResponse = new CGenericPMSKeyResponseInfoMessage(modifyKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Unable to get room numbers");
                        }
                    }
                    else
                    {
                        keyResponse = new CGenericPMSKeyResponseInfoMessage(modifyKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "CardCode not found");
                    }
                }
                else
                {
                    keyResponse = new CGenericPMSKeyResponseInfoMessage(modifyKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, "Not able to find Reservation");
                }
            }
            else
            {
                keyResponse = new CGenericPMSKeyResponseInfoMessage(modifyKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, answerValidity.Message);
            }

            return keyResponse;
        }

        /// <summary>
        /// Reads the card on the terminal, then finds its reservation by checking, for each
        /// reservation code the read returned, whether that reservation owns the tag code. The
        /// first match wins, and a tag with no match gives an empty reservation code. The response
        /// carries the tag code, the first room number from the read, that reservation code and the
        /// key's accesses in PMS key-options format.
        /// </summary>
        private CGenericPMSKeyResponseInfoMessage manageIncommingReadKeyMessage(CGenericPMSReadKeyMessage readKeyMessage)
        {
            CGenericPMSKeyResponseInfoMessage keyResponse = null;
            CValidityResponse answerValidity = readKeyMessage.CheckValidity();
            if (answerValidity.Status)
            {
                // Only the terminal ID is used; any card code in the message is ignored.
                CWCSReadKeyCommand wcsReadKey = new CWCSReadKeyCommand(readKeyMessage.TerminalID.Value);
                if (wcsReadKey.execute())
                {
                    // Stays empty if none of the listed reservations owns the tag.
                    string reservationCode = string.Empty;
                    string tagCode = wcsReadKey.TagCode;
                    // Get the ReservationCode from the list returned by the command using the tagCode as a reference
                    foreach (string reservCode in wcsReadKey.ReservationCode)
                    {
                        CWCSGetReservationDataForReservationCommand wcsReservationData = new CWCSGetReservationDataForReservationCommand(reservCode);
                        // The lookup's own result is not checked; TagCodes, as execute left it, is
                        // searched.
                        wcsReservationData.execute();
                        if (wcsReservationData.TagCodes.ContainsKey(tagCode))
                        {
                            reservationCode = reservCode;
                            break;
                        }
                    }
                    string commonAreasString = CGenericPMSCommonAccessesField.GetKeyOptionsField(wcsReadKey.CommonAccesses);// per evitare l'inclusione dei caratteri FF e CC della templates
                    // The room is the first one reported by the read, even if the key opens more
                    // than one room.
                    keyResponse = new CGenericPMSKeyResponseInfoMessage(readKeyMessage, CGenericPMSConfiguration.AnswerStatus.OK, "Key read", tagCode,
                        wcsReadKey.FirstyRoomNumber, reservationCode, commonAreasString, readKeyMessage.TerminalID.Value);
                }
                else
                {
                    // The error description from the WCS is passed on to the PMS as it is.
                    keyResponse = new CGenericPMSKeyResponseInfoMessage(readKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, wcsReadKey.ErrorDescription);
                }
            }
            else
            {
                keyResponse = new CGenericPMSKeyResponseInfoMessage(readKeyMessage, CGenericPMSConfiguration.AnswerStatus.KO, answerValidity.Message);
            }
            return keyResponse;
        }
    }
}
