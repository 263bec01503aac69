/*
 * Reads a card through the given card programmer and keeps everything the receiver reports about
 * it: tag and card codes, expiration, the two data-read flags, the countdown, room numbers, common
 * accesses, customer details and reservation codes. All of these are written by the out parameters
 * of a single ReadKey call, so the getters return meaningful data only after DoProcessExecute has
 * run. The list getters build a new list on each read, so callers can change it without touching
 * the stored arrays.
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
    /// Read Key Command
    /// </summary>
    internal class CWCSReadKeyCommand : CWCSAbstractCommand
    {
        /// <summary>
        /// Every field below except zCardProgrammerCode is set only through ReadKey's out
        /// parameters; until then the reference-typed ones are null.
        /// </summary>
        string zTagCode;
        string zCardCode;
        bool zAcDataReaded = false;
        long zCountdown = 0L;
        bool zEpDataReaded = false;
        string[] zRoomNumbers;
        string[] zCommonAccesses;
        DateTime zExpirationDate;
        string zCustomerFirstName;
        string zCustomerLastName;
        string zCustomerCity;
        string zCustomerCode;
        string[] zReservationCode;

        string zCardProgrammerCode = string.Empty;

        internal string TagCode { get { return zTagCode; } }
        internal string CardCode { get { return zCardCode; } }
        internal bool ACDataReaded { get { return zAcDataReaded; } }
        internal long Countdown { get { return zCountdown; } }
        internal bool EPDataReaded { get { return zEpDataReaded; } }
        /// <summary>
        /// new List&lt;string&gt;(null) throws ArgumentNullException, so RoomNumbers and
        /// CommonAccesses must not be read before a ReadKey call has assigned the arrays.
        /// </summary>
        internal List<string> RoomNumbers { get { return new List<string>(zRoomNumbers); } }
        /// <summary>
        /// Throws if the array is null or empty, so it requires at least one room reported by the
        /// card.
        /// </summary>
        internal string FirstyRoomNumber { get { return zRoomNumbers[0]; } }
        internal List<string> SuiteInfo
        {
            get
            {
                // Copies all rooms and then drops the first occurrence of the first room. For
                // example, {"101","102","103"} gives {"102","103"}; because Remove deletes only
                // one match, {"101","101"} gives {"101"}.
                List<string> suiteInfo = new List<string>(zRoomNumbers);
                suiteInfo.Remove(this.FirstyRoomNumber);
                return suiteInfo;
            }
        }
        internal List<string> CommonAccesses { get { return new List<string>(zCommonAccesses); } }
        internal DateTime ExpirationDate { get { return zExpirationDate; } }
        internal string CustomerFirstName { get { return zCustomerFirstName; } }
        internal string CustomerLastName { get { return zCustomerLastName; } }
        internal string CustomerCity { get { return zCustomerCity; } }
        internal string CustomerCode { get { return zCustomerCode; } }
        /// <summary>
        /// Returns the stored array itself, unlike the list getters, so a caller's changes to it
        /// affect this command.
        /// </summary>
        internal string[] ReservationCode { get { return zReservationCode; } }
        //-------------------------------------------------------------------------
        /// <param name="cardProgrammerCode">Codice associato al lettore</param>
        internal CWCSReadKeyCommand(string cardProgrammerCode)
            : base()
        {
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.ReadKey.ToString()];
            zCardProgrammerCode = cardProgrammerCode;
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            // One input and thirteen outputs, in an order that must match the receiver's signature
            // exactly. Note that expiration comes right after card code here, not where it is
            // declared among the fields.
            bool result = receiver.ReadKey(zCardProgrammerCode, 
                                           out zTagCode,
                                           out zCardCode,
                                           out zExpirationDate,
                                           out zAcDataReaded,
                                           out zCountdown,
                                           out zEpDataReaded,
                                           out zRoomNumbers, 
                                           out zCommonAccesses,
                                           out zCustomerFirstName, 
                                           out zCustomerLastName, 
                                           out zCustomerCity, 
                                           out zCustomerCode, 
                                           out zReservationCode);
            if (result)
            {
                CEventLogger.Instance.Info(
                    "Read Key Command done without errors; " +
                    "Card Programmer" + zCardProgrammerCode);
                return result;
            }
            CEventLogger.Instance.Error(
                "An Error Occours in Read Key Command; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return result;
        }
    }
}
