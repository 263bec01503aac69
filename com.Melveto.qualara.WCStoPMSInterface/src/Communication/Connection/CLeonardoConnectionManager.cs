/*
 * Turns incoming hotel-management messages (check-in, check-out, create and delete reservation)
 * into sequences of WCS commands through one shared instance. ProcessEnterMessage picks a handler
 * by the message's concrete type. Each handler first builds a reservation code from the message.
 * Most handlers then query the WCS for that reservation and, depending on the answer, create,
 * edit, delete, check in or check out the reservation, or create keys and change their accesses.
 * The two static flags start as false and are passed unchanged into the commands that take them,
 * so every handler uses the same values.
 */
using System.Collections.Generic;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.GestioneAlbergo;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection {
    internal class CLeonardoConnectionManager : IFileConnectionManager {

        /// <summary>
        /// The single shared instance; callers reach the manager only through this property.
        /// </summary>
        internal static CLeonardoConnectionManager Instance { get { return instance; } }

        /// <summary>
        /// Stands in for an empty reservation number, so the reservation code sent to the WCS is
        /// never an empty string.
        /// </summary>
        private const string EMPTY_STR = "EMPTY";

        /// <summary>
        /// Created eagerly by the static initializer, before Instance is first read.
        /// </summary>
        private static readonly CLeonardoConnectionManager instance = new CLeonardoConnectionManager();

        /// <summary>
        /// Passed as the write-waiting argument of most commands; it starts false and is shared by
        /// all calls.
        /// </summary>
        private static bool s_isWriteWaiting = false;

        /// <summary>
        /// Passed only to CWCSCreateKeyAndActivateKeyCommand during check-in.
        /// </summary>
        private static bool s_isAddDefaultCommonAccesses = false;

        /// <summary>
        /// Private, so the shared instance is the only one.
        /// </summary>
        private CLeonardoConnectionManager() {

        }

        /// <summary>
        /// Builds the code from reservationNumber alone and ignores the other three arguments. An
        /// empty number gives "EMPTY" and "1234" gives "1234". A null number throws when Equals is
        /// called on it.
        /// </summary>
        private string GetReservationCodeComplete(string reservationNumber, string reservationLineNumber, string guestCode, string guestSubCode) {
            StringBuilder sb = new StringBuilder();
            sb.Append(reservationNumber.Equals(string.Empty) ? EMPTY_STR : reservationNumber);
            return sb.ToString();
        }

        /// <summary>
        /// Builds the code with empty guest fields; since the guest arguments are ignored, the
        /// result depends only on reservationNumber.
        /// </summary>
        private string GetReservationCodeEmptyGuestFields(string reservationNumber, string reservationLineNumber){
            return GetReservationCodeComplete(reservationNumber, reservationLineNumber, string.Empty, string.Empty);
        }

        /// <summary>
        /// Returns the check-in handler's result. The three other handlers always give true, even
        /// when their WCS commands fail. A base message of an unlisted subtype gives false. A null
        /// message fails the type test and reaches the throw branch, where GetType raises a
        /// NullReferenceException.
        /// </summary>
        public bool ProcessEnterMessage(IFSMMessage message, string terminalID) {
            bool retval = false;
            if(message is CLeonardoBaseMessage) {
                if(message is CLeonardoCheckInMessage) {
                    CEventLogger.Instance.Debug("Try to manage a CheckIn Message from Leonardo ");
                    CLeonardoCheckInMessage lMessage = message as CLeonardoCheckInMessage;
                    retval = manageIncommingCheckInMessage(lMessage, terminalID);
                } else if(message is CLeonardoCheckOutMessage) {
                    CEventLogger.Instance.Debug("Try to manage a CheckOut Message from Leonardo ");
                    CLeonardoCheckOutMessage lMessage = message as CLeonardoCheckOutMessage;
                    manageIncommingCheckOutMessage(lMessage);
                    retval = true;
                } else if(message is CLeonardoCreateReservationMessage) {
                    CEventLogger.Instance.Debug("Try to manage a CreateReservation Message from Leonardo ");
                    CLeonardoCreateReservationMessage lMessage = message as CLeonardoCreateReservationMessage;
                    manageIncommingCreateReservationMessage(lMessage);
                    retval = true;
                } else if(message is CLeonardoDeleteReservationMessage) {
                    CEventLogger.Instance.Debug("Try to manage a DeleteReservation Message from Leonardo ");
                    CLeonardoDeleteReservationMessage lMessage = message as CLeonardoDeleteReservationMessage;
                    manageIncommingDeleteReservationMessage(lMessage);
                    retval = true;
                }
            } else {
                // Any message that is not a Leonardo message is rejected with an exception rather
                // than a false result.
                throw new UnexpectedMessageWCSException("Expected CLeonardoBaseMessage and found: " + message.GetType().FullName);
            }
            return retval;
        }

        /// <summary>
        /// Makes sure the reservation exists and is checked in. It then either creates a new key
        /// or, for an existing key, brings the guest data, dates, room and accesses in line with
        /// the message. The result is false as soon as a required step fails; otherwise it is the
        /// key-creation result or true.
        /// </summary>
        internal bool manageIncommingCheckInMessage(CLeonardoCheckInInfoMessage checkInMessage, string terminalID) {
            bool retval = true;
            // Commands queued here run only after the key work, at the end of this call.
            List<CWCSAbstractCommand> endAction = new List<CWCSAbstractCommand>();
            string reservationCode = GetReservationCodeComplete(checkInMessage.ReservationNumber, checkInMessage.ReservationLineNumber, checkInMessage.GuestCode, checkInMessage.GuestSubCode);

            CWCSAbstractGetReservationDataCommand getDataCommand = null;
            if(!reservationCode.Equals(string.Empty))
                getDataCommand = new CWCSGetReservationDataForReservationCommand(reservationCode);
            else
                return false;

            DateTime arrivalDateTime, departureDateTime;
            // A failed lookup with error code 1101 leads to creating the reservation; any other
            // error code ends the check-in with false.
            if(!getDataCommand.execute()) {
                if(getDataCommand.ErrorCode == 1101) {
                    // The message dates are combined with the configured default times. For
                    // example, a date at midnight plus a default time of 14:00 gives 14:00 on that
                    // day.
                    arrivalDateTime = checkInMessage.ArrivalDate.Add(WCSConnectionManager.Instance.GetDefaultArrivalTime());
                    departureDateTime = checkInMessage.DepartureDate.Add(WCSConnectionManager.Instance.GetDefaultDepartureTime());
                    //Reservation doesn't exist need create it
                    CWCSCreateReservationCommand createReservationCommand = new
                        CWCSCreateReservationCommand(
                                                        checkInMessage.RoomNumber,
                                                        string.Empty,
                                                        checkInMessage.FirstName,
                                                        checkInMessage.LastName,
                                                        checkInMessage.City,
                                                        string.Empty, // Province
                                                        arrivalDateTime,
                                                        departureDateTime,
                                                        reservationCode,
                                                        string.Empty);
                    // The lookup is not repeated after the create, so the checks below still read
                    // getDataCommand's values from the failed query.
                    if(!createReservationCommand.execute())
                        return false;

                    // For a non-empty reservation number, a delete for the code built without
                    // guest fields is queued to run after the key steps.
                    if(!checkInMessage.ReservationNumber.Equals(string.Empty)) {
                        string reservationCodeEmptyGuestCodeFields = GetReservationCodeEmptyGuestFields(checkInMessage.ReservationNumber, checkInMessage.ReservationLineNumber);
                        //Ref 01: Need to programmaticaly remove reservation created without info in end action
                        endAction.Add(new CWCSDeleteReservationCommand(reservationCodeEmptyGuestCodeFields,
                                                                            string.Empty,
                                                                            string.Empty,
                                                                            string.Empty,
                                                                            string.Empty,
                                                                            string.Empty, false));
                    }
                } else return false;
            }

            // A reservation that is already checked in skips this step.
            if(!getDataCommand.IsCheckedIn) {
                //Reservation isn't checked in
                CWCSCheckInCommand checkInCommand = new CWCSCheckInCommand(
                                                                            reservationCode,
                                                                            string.Empty,
                                                                            checkInMessage.FirstName,
                                                                            checkInMessage.LastName,
                                                                            checkInMessage.City, // Citta
                                                                            checkInMessage.RoomNumber);
                if(!checkInCommand.execute())
                    return false;
            }

            // A new key is made when the reservation has no tags yet or the guest sub-code is not
            // "01". Only sub-code "01" with existing tags goes to the edit branch. Because of
            // short-circuiting, GuestSubCode is read only when tags exist.
            if(getDataCommand.TagCodes == null || getDataCommand.TagCodes.Count == 0 || !checkInMessage.GuestSubCode.Equals("01")) {
                // The end-action list is handed to the key command together with
                // DateTime.MinValue.
                CWCSCreateKeyAndActivateKeyCommand createKeyCommand = new CWCSCreateKeyAndActivateKeyCommand(
                    reservationCode, string.Empty,
                    terminalID,
                    s_isAddDefaultCommonAccesses, s_isWriteWaiting,endAction,DateTime.MinValue);
                retval = createKeyCommand.execute();
                if(retval) {
                    // Common accesses are added only when the key was created. They go to the new
                    // TagCode, and retval then holds this step's result.
                    retval = (new CWCSAddCommonAccessesToKeyCommand(reservationCode, createKeyCommand.TagCode, s_isWriteWaiting, checkInMessage.CommonAccessesColl))
                        .execute();
                }
            } else {
                //Edit customer data
                if(!getDataCommand.CustomerSurName.Equals(checkInMessage.LastName, StringComparison.InvariantCultureIgnoreCase) ||
                    !getDataCommand.CustomerFirstName.Equals(checkInMessage.FirstName, StringComparison.InvariantCultureIgnoreCase) ||
                    !getDataCommand.CustomerCity.Equals(checkInMessage.City, StringComparison.InvariantCultureIgnoreCase)) {
                    // Runs when last name, first name or city differ, ignoring case. Its result is
                    // not checked.
                    CWCSEditDataCommand editDataCommand = new CWCSEditDataCommand(
                        getDataCommand.CustomerFirstName,
                        getDataCommand.CustomerSurName,
                        getDataCommand.CustomerCity,
                        getDataCommand.CustomerCode,
                        string.Empty, // Email
                        checkInMessage.FirstName,
                        checkInMessage.LastName,
                        checkInMessage.City  //Citta
                        );
                    editDataCommand.execute();
                }

                //Check reservation's date
                if(!(getDataCommand.ArrivalDate.Date.Equals(checkInMessage.ArrivalDate.Date) &&
                    getDataCommand.DepartureDate.Date.Equals(checkInMessage.DepartureDate.Date))) {
                    arrivalDateTime = checkInMessage.ArrivalDate.Add(WCSConnectionManager.Instance.GetDefaultArrivalTime());
                    departureDateTime = checkInMessage.DepartureDate.Add(WCSConnectionManager.Instance.GetDefaultDepartureTime());
                    //Try to edit reservation
                    CWCSEditReservationCommand editReservationCommand = new CWCSEditReservationCommand(
                        reservationCode, checkInMessage.RoomNumber, checkInMessage.FirstName, checkInMessage.LastName, checkInMessage.City, string.Empty,
                        arrivalDateTime, departureDateTime, s_isWriteWaiting);
                    editReservationCommand.execute();
                }

                // If the room lookup fails, the room-change handling is skipped and the access
                // update runs with the current data.
                CWCSGetRoomNumberByReservationCodeCommand roomsByRes = new CWCSGetRoomNumberByReservationCodeCommand(reservationCode);
                if((roomsByRes.execute())) {
                    bool found = false;
                    foreach(string roomNumber in roomsByRes.RoomNumbers) {
                        if(roomNumber.Equals(checkInMessage.RoomNumber,StringComparison.InvariantCultureIgnoreCase)) {
                            found = true;
                            break;
                        }
                    }
                    // A room in the message that is not among the reservation's rooms counts as a
                    // room change. The existing keys are checked out and the whole check-in starts
                    // again from the lookup.
                    if(!found) {
                        CEventLogger.Instance.Info("This is a change room request, try to delete all previous created keys. New room will be: " + checkInMessage.RoomNumber);
                        CWCSCheckOutCommand cCommand = new CWCSCheckOutCommand(
                            reservationCode,
                            string.Empty,
                            checkInMessage.FirstName,
                            checkInMessage.LastName,
                            checkInMessage.City,
                            checkInMessage.RoomNumber, true);
                        cCommand.execute();
                        // The recursive call's result is returned as is, and this call's end
                        // actions and access update do not run.
                        return manageIncommingCheckInMessage(checkInMessage, terminalID);
                    }
                }

                //Here can be edited common access
                Dictionary<string, string> wcsToPMSCommonAccessesColl = WCSConnectionManager.Instance.GetWCSToPMSCommonAccessesColl();
                List<string> newPMSCommonAccessColl = checkInMessage.CommonAccessesColl;
                // The requested PMS access names are translated once into WCS names. Each tag
                // starts from its own copy of this list.
                List<string> newWCSCommonAccessColl = WCSConnectionManager.Instance.GetCommonAccessAsKnownInWcsColl(newPMSCommonAccessColl);

                // TagCodes is non-null and non-empty here, which the branch condition above
                // guarantees. Suppose the requested accesses are {A,B} and a tag holds {A,C,X},
                // where C is a mapped common access and X is not. A is kept, C is removed, X
                // stays, and B is added.
                foreach(KeyValuePair<string, List<string>> tag in getDataCommand.TagCodes){
                    WCSConnectionManager.Instance.TranslateCommonAccessAsKnownInWCS(newPMSCommonAccessColl);
                    List<string> tagWCSCommonAccessColl = new List<string>(newWCSCommonAccessColl);
                    foreach(string commonAccessAsKnownInWCS in tag.Value) {
                        // Remove both finds and consumes a match. Whatever stays in
                        // tagWCSCommonAccessColl after this loop is the set of accesses still to
                        // add to this tag. Each tag works on its own copy of the requested
                        // accesses, so every tag receives all of them.
                        if(!tagWCSCommonAccessColl.Remove(commonAccessAsKnownInWCS)){
                            if(wcsToPMSCommonAccessesColl.ContainsKey(commonAccessAsKnownInWCS))
                                (new CWCSRemoveAccessToKeyCommand(string.Empty, tag.Key, commonAccessAsKnownInWCS, s_isWriteWaiting)).execute();
                        }
                    }
                    foreach(string commonAccessAsKnowInWCS in tagWCSCommonAccessColl) {
                        (new CWCSAddAccessToKeyCommand(string.Empty, tag.Key, commonAccessAsKnowInWCS, s_isWriteWaiting)).execute();
                    }
                }
            }
            //Do each end actions
            foreach(CWCSAbstractCommand action in endAction) {
                action.execute();
            }
            return retval;
        }

        /// <summary>
        /// Checks the guest out, deletes the reservation, or clears the room, depending on what the
        /// lookup finds. Nothing is returned and failures are not reported to the caller.
        /// </summary>
        internal void manageIncommingCheckOutMessage(CLeonardoReservationInfoMessage checkOutMessage) {
            string reservationCode = GetReservationCodeComplete(checkOutMessage.ReservationNumber, checkOutMessage.ReservationLineNumber, checkOutMessage.GuestCode, checkOutMessage.GuestSubCode);

            CWCSGetReservationDataForReservationCommand getReservationData = new CWCSGetReservationDataForReservationCommand(reservationCode);
            if(getReservationData.execute()) {
                if(getReservationData.IsCheckedIn) {
                    CWCSCheckOutCommand checkOutCommand = new CWCSCheckOutCommand(
                        reservationCode,
                        string.Empty,
                        checkOutMessage.FirstName,
                        checkOutMessage.LastName,
                        checkOutMessage.City,
                        checkOutMessage.RoomNumber,
                        s_isWriteWaiting);
                    // If the reservation checkout fails, it falls back to a checkout by room
                    // number alone.
                    if(!checkOutCommand.execute()) {
                        CWCSCheckOutRoomCommand cToRoomCommand = new CWCSCheckOutRoomCommand(checkOutMessage.RoomNumber, s_isWriteWaiting);
                        cToRoomCommand.execute();
                    }
                } else {
                    CEventLogger.Instance.Trace("Try to remove Reservation " + reservationCode);
                    CWCSDeleteReservationCommand removeReservationCommand = new CWCSDeleteReservationCommand(
                        reservationCode,
                        checkOutMessage.RoomNumber,
                        string.Empty,
                        checkOutMessage.FirstName,
                        checkOutMessage.LastName,
                        checkOutMessage.City,
                        s_isWriteWaiting);
                    removeReservationCommand.execute();
                }
            } else {
                CWCSCheckOutRoomCommand cToRoomCommand = new CWCSCheckOutRoomCommand(checkOutMessage.RoomNumber, s_isWriteWaiting);
                cToRoomCommand.execute();
            }
        }

        /// <summary>
        /// Creates the reservation and replaces any existing one with the same code. Returns false
        /// for an empty room, for a lookup error other than 1101, or for a failed create.
        /// ProcessEnterMessage discards this result.
        /// </summary>
        internal bool manageIncommingCreateReservationMessage(CLeonardoReservationInfoMessage createReservationMessage) {
            
            // A message without a room number is ignored before any WCS command runs.
            if(createReservationMessage.RoomNumber.Equals(string.Empty)) {
                CEventLogger.Instance.Info("Received a Create Reservation with Room Number not specified. The message'll be ignored");
                return false;
            }

            string reservationCode = GetReservationCodeComplete(createReservationMessage.ReservationNumber, createReservationMessage.ReservationLineNumber, createReservationMessage.GuestCode, createReservationMessage.GuestSubCode);

            CWCSAbstractGetReservationDataCommand getDataCommand = new CWCSGetReservationDataForReservationCommand(reservationCode);
            // Error 1101 falls through to the create; any other lookup error stops here.
            if(!getDataCommand.execute()) {
                if(getDataCommand.ErrorCode != 1101)
                    return false;
            }else {
                CEventLogger.Instance.Trace("A reservation with the same reservation code just exist, try to delete and recreate it");
                CWCSDeleteReservationCommand removeReservationCommand = new CWCSDeleteReservationCommand(
                    reservationCode,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    s_isWriteWaiting);
                // The delete's result is not checked, so the create below runs even if the old
                // reservation is still there.
                removeReservationCommand.execute();
            }
            // Dates get the same default times as in check-in, so created reservations share the
            // configured arrival and departure hours.
            DateTime arrivalDateTime = createReservationMessage.ArrivalDate.Add(WCSConnectionManager.Instance.GetDefaultArrivalTime());
            DateTime departureDateTime = createReservationMessage.DepartureDate.Add(WCSConnectionManager.Instance.GetDefaultDepartureTime());
            CWCSCreateReservationCommand createReservationCommand = new CWCSCreateReservationCommand(
                        createReservationMessage.RoomNumber,
                        string.Empty,
                        createReservationMessage.FirstName,
                        createReservationMessage.LastName,
                        createReservationMessage.City,
                        string.Empty, // Province
                        arrivalDateTime,
                        departureDateTime,
                        reservationCode,
                        string.Empty);
            if(createReservationCommand.execute())
                return true;
            else{
                return false;
            }
        }
        /// <summary>
        /// Deletes the reservation and only logs a failure. Error 1101 is logged as information,
        /// and any other code is logged as an error with its description. Nothing is thrown or
        /// returned.
        /// </summary>
        internal void manageIncommingDeleteReservationMessage(CLeonardoReservationInfoMessage deleteReservationMessage) {
            string reservationCode = GetReservationCodeComplete(deleteReservationMessage.ReservationNumber, deleteReservationMessage.ReservationLineNumber, deleteReservationMessage.GuestCode,deleteReservationMessage.GuestSubCode);
            // The room and guest data from the message go into the delete command, and the sixth
            // argument is left empty.
            CWCSDeleteReservationCommand removeReservationCommand = new CWCSDeleteReservationCommand(
                        reservationCode,
                        deleteReservationMessage.RoomNumber,
                        deleteReservationMessage.FirstName,
                        deleteReservationMessage.LastName,
                        deleteReservationMessage.City,
                        string.Empty,
                        s_isWriteWaiting);
            if(!(removeReservationCommand.execute())) {
                if(removeReservationCommand.ErrorCode == 1101) {
                    CEventLogger.Instance.Info("Maybe the reservation is just deleted: ReservationNumber: " + reservationCode);
                } else {
                    CEventLogger.Instance.Error("An Error occours during Delete Reservation; Code:  " + removeReservationCommand.ErrorCode.ToString() + "Description: " + removeReservationCommand.ErrorDescription);
                }
            }
        }

    }
}
