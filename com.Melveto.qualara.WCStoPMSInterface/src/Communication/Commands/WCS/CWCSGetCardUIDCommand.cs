/*
 * Reads a card's UID from the receiver for a card code and a tag code, gated by the GetCardUID
 * configuration entry. Success means the receiver returned a non-empty UID.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using Melveto.Classes;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    internal class CWCSGetCardUIDCommand: CWCSAbstractCommand
    {
        private string zTagCode = String.Empty;
        private string zCardCode = String.Empty;
        private string zTagUID = String.Empty;
        /// <summary>
        /// Holds the receiver's return value even after a failure, so it can be null or empty then.
        /// </summary>
        internal String TagUID
        {
            get { return zTagUID; }
        }
        internal CWCSGetCardUIDCommand(string cardCode, string tagCode)
        {
            WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement["GetCardUID"];
            zCardCode = cardCode;
            zTagCode = tagCode;
        }
        override protected Boolean DoProcessExecute(PMSInterface receiver)
        {
            Boolean executeResult = false;
            zTagUID = receiver.GetCardUID(zCardCode, zTagCode);
            // A null or empty UID counts as failure, and the base execute then copies the
            // receiver's last error code and description.
            executeResult = zTagUID != null && !zTagUID.Equals(string.Empty);
            if (executeResult)
            {
                CEventLogger.Instance.Info("Get Card UID Command done without errors; Parameter Name:" + zTagUID + " -> UID: " + zTagUID);
            }
            else
            {
                CEventLogger.Instance.Error("An Error Occours in Get Parameter Command; Parameter Name:" + zTagUID + " Code: " + receiver.LastErrorCode.ToString() + " Description: " + receiver.LastErrorDescription);
            }
            return executeResult;
        }
    }
}
