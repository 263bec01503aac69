/*
 * Asks the receiver to create a key for a customer and room, valid until an expiration time and
 * tied to a card and a card programmer. Customer and room fields are declared here. Expiration,
 * card code, programmer code, the default-common-access flag and the resulting tag code are fields
 * of the CWCSAbstractCreateKeyCommand base. After a successful DoProcessExecute, zTagCode holds
 * the tag code the receiver produced, and it is written to the info log.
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
    /// Create Key For Customer
    /// </summary>
    internal class CWCSCreateKeyForCustomerCommand : CWCSAbstractCreateKeyCommand
    {
        string zRoomNumber = string.Empty;
        string zFirstName = string.Empty;
        string zLastName = string.Empty;
        string zCity = string.Empty;
        string zCustomerCode = string.Empty;
        //-------------------------------------------------------------------------
        internal CWCSCreateKeyForCustomerCommand(string customerCode, string firstName, string lastName, string city, string roomNumber,
                                                 DateTime expirationDate, string cardCode, string cardProgrammerCode, bool addDefaultCommonAccesses) : base()
        {
            // Binds the command to the configuration entry keyed "CreateKeyForCustomer", the enum
            // member's name.
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.CreateKeyForCustomer.ToString()];
            zCustomerCode = customerCode;
            zFirstName = firstName;
            zLastName = lastName;
            zCity = city;
            zRoomNumber = roomNumber;
            // These four assignments target base-class fields that are shared with the reservation
            // variant of key creation.
            zExpirationDate = expirationDate;
            zCardCode = cardCode;
            zCardProgrammerCode = cardProgrammerCode;
            zAddDefaultCommonAccesses = addDefaultCommonAccesses;
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            // zTagCode is assigned through the out parameter, which C# requires on every return
            // path, so after this call it holds whatever the receiver set even when result is
            // false.
            bool result = receiver.CreateKeyForCustomer(zCustomerCode, zFirstName, zLastName, zCity, zRoomNumber,
                                                        zExpirationDate, zCardCode, zCardProgrammerCode, zAddDefaultCommonAccesses, 
                                                        out zTagCode);
            if (result)
            {
                CEventLogger.Instance.Info(
                    "Create Key For Customer Command done without errors; " +
                    "CustomerCode: " + zCustomerCode + " TagCode: " + zTagCode);
                return result;
            }
            CEventLogger.Instance.Error(
                "An Error Occours in Create Key For Customer Command; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return result;
        }
    }
}
