/*
 * Asks the receiver which room a given common access code opens and exposes the answer as
 * RoomNumber. Success is judged from the returned string: null or empty means failure, and the
 * receiver's last error is logged.
 */
using System;
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Get Room Number Command
    /// </summary>
    internal class CWCSGetRoomNumberCommand : CWCSAbstractCommand
    {
        private string zCommonAccessCode = string.Empty;
        private string zRoomNumber = string.Empty;
        /// <summary>
        /// Empty before execution, and null afterwards if the receiver returned null.
        /// </summary>
        internal string RoomNumber { get { return zRoomNumber; } }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Recupera il numero di camera a cui dà accesso il common access commonAccess
        /// </summary>
        /// <param name="commonAccessCode">Codice del common access</param>
        internal CWCSGetRoomNumberCommand(string commonAccessCode)
            : base()
        {
            // Binds the command to the configuration entry keyed "GetRoomNumber".
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.GetRoomNumber.ToString()];
            zCommonAccessCode = commonAccessCode;
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            zRoomNumber = receiver.GetRoomNumber(zCommonAccessCode);

            // The receiver returns a string rather than a boolean, so a null or empty room number
            // is the only failure signal available here.
            bool result = (zRoomNumber != null && !zRoomNumber.Equals(string.Empty));

            if (result)
            {
                CEventLogger.Instance.Info(
                    "Get Room Number Command done without errors; " +
                    "CommonAccessCode" + zCommonAccessCode + " " +
                    "RoomNumber: " + zRoomNumber);
                return result;
            }
            CEventLogger.Instance.Error(
                "An Error Occours in Get Room Number Command; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return result;
        }
    }
}
