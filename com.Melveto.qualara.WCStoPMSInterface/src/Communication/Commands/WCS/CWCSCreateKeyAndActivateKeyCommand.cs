/*
 * Creates a key for a reservation and then activates it, as two single commands run in order. On
 * success, TagCode holds the new tag code. If either step fails, the command copies that step's
 * error. It then appends a delete command for the tag to the caller-supplied pending list instead
 * of deleting the key itself.
 */
using System;
using System.Collections.Generic;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using Melveto.Classes;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    internal class CWCSCreateKeyAndActivateKeyCommand : CWCSAbstractComposedCommand
    {
        private String zReservationCode = String.Empty;
        private String zCardCode = String.Empty;
        private String zCardProgrammerCode = String.Empty;
        private bool zAddDefaultCommonAccesses;
        private bool zWriteWaiting;
        private String zTagCode = String.Empty;
        /// <summary>
        /// Owned by the caller and only appended to here. A null list makes Add throw
        /// NullReferenceException when either step fails.
        /// </summary>
        private List<CWCSAbstractCommand> zWCSPendingCommands;
        private DateTime zExpirationDate = DateTime.MinValue;

        /// <summary>
        /// Empty until both creation and activation succeed.
        /// </summary>
        internal String TagCode
        {
            get { return zTagCode; }
        } 
    
        internal CWCSCreateKeyAndActivateKeyCommand(String reservationCode,
            String cardCode, String cardProgrammerCode,
            bool addDefaultCommonAccesses, bool writeWaiting, List<CWCSAbstractCommand> WCSPendingCommands,
            DateTime expirationDate)
        {
            zReservationCode = reservationCode;
            zCardCode = cardCode;
            zCardProgrammerCode = cardProgrammerCode;
            zAddDefaultCommonAccesses = addDefaultCommonAccesses;
            zWriteWaiting = writeWaiting;
            zWCSPendingCommands = WCSPendingCommands;
            zExpirationDate = expirationDate;
        }
        override protected bool DoProcessExecute()
        {
            Boolean executeResult = false;
            // The second argument is an empty string and the last is null. The expiration date,
            // card-programmer code and default-common-access flag are passed through unchanged.
            CWCSCreateKeyForReservationCommand wcsCreateKeyForReservationCommand = new CWCSCreateKeyForReservationCommand(zReservationCode, string.Empty, zExpirationDate, zCardProgrammerCode, zAddDefaultCommonAccesses, null);
            executeResult = wcsCreateKeyForReservationCommand.execute();
            if (executeResult)
            {
                // Activation needs the tag code produced by creation, so it can run only after
                // creation succeeds.
                CWCSActivateKeyCommand wcsActivateKeyCommand = new CWCSActivateKeyCommand(string.Empty, wcsCreateKeyForReservationCommand.TagCode, zWriteWaiting);
                executeResult = wcsActivateKeyCommand.execute();
                if (executeResult)
                {
                    // Assigned only after activation succeeds, so a half-finished key never shows
                    // up in TagCode.
                    zTagCode = wcsCreateKeyForReservationCommand.TagCode;
                }
                else
                {
                    errorCode = wcsActivateKeyCommand.ErrorCode;
                    errorDescription = wcsActivateKeyCommand.ErrorDescription;
                    // Deleting key if not activated
                    CWCSDeleteKeyCommand wcsDeleteKeyCommand = new CWCSDeleteKeyCommand(string.Empty, wcsCreateKeyForReservationCommand.TagCode, zWriteWaiting);
                    // The delete is queued on the pending list instead of being executed now, and
                    // the method still returns false.
                    zWCSPendingCommands.Add(wcsDeleteKeyCommand);
                }
            }
            else
            {
                errorCode = wcsCreateKeyForReservationCommand.ErrorCode;
                errorDescription = wcsCreateKeyForReservationCommand.ErrorDescription;
                // Deleting key if not activated
                CWCSDeleteKeyCommand wcsDeleteKeyCommand = new CWCSDeleteKeyCommand(string.Empty, wcsCreateKeyForReservationCommand.TagCode, zWriteWaiting);
                zWCSPendingCommands.Add(wcsDeleteKeyCommand);
            }
            
            return executeResult;
        }
    }
}
