/*
 * Creates a key for an existing reservation rather than for a named customer. The receiver gets
 * the reservation code, the card and programmer codes, the expiration time, the
 * default-common-access flag and an explicit list of extra common accesses. The shared key fields
 * and the output tag code live in the CWCSAbstractCreateKeyCommand base. Success logs the
 * reservation and tag code; failure logs the receiver's last error.
 */
using System;
using System.Collections.Generic;
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Create Key For Reservation
    /// </summary>
    internal class CWCSCreateKeyForReservationCommand : CWCSAbstractCreateKeyCommand
    {
        string zReservationCode = string.Empty;
        /// <summary>
        /// Starts as an empty list so the receiver gets a non-null collection when the caller
        /// passes none.
        /// </summary>
        List<string> zCommonAccessesColl = new List<string>();
        //-------------------------------------------------------------------------
        internal CWCSCreateKeyForReservationCommand(string reservationCode, string cardCode, DateTime expirationDate, 
                                                    string cardProgrammerCode, bool addDefaultCommonAccesses, List<string> commonAccessesColl = null)
            : base()
        {
            // Binds the command to the configuration entry keyed "CreateKeyForReservation".
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.CreateKeyForReservation.ToString()];
            zReservationCode = reservationCode;
            zCardCode = cardCode;
            zExpirationDate = expirationDate;
            zCardProgrammerCode = cardProgrammerCode;
            zAddDefaultCommonAccesses = addDefaultCommonAccesses;
            // A null argument keeps the empty list. A non-null one is stored by reference, so any
            // changes the caller makes to that list before execution are what the receiver sees.
            if (commonAccessesColl != null)
            {
                zCommonAccessesColl = commonAccessesColl;
            }
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            // zTagCode, a base field, is filled through the out parameter and then quoted in the
            // success log.
            bool result = receiver.CreateKeyForReservation(zReservationCode, zCardCode, zExpirationDate,
                                                           zCardProgrammerCode, zAddDefaultCommonAccesses, 
                                                           zCommonAccessesColl, out zTagCode);
            if (result)
            {
                CEventLogger.Instance.Info(
                    "Create Key For Reservation Command done without errors; " +
                    "Reservation Code: " + zReservationCode + " TagCode: " + zTagCode);
                return result;
            }
            CEventLogger.Instance.Error(
                "An Error Occours in Create Key For Reservation Command; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return result;
        }
    }
}
