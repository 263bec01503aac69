/*
 * Changes a customer's stored personal data. The constructor keeps the customer code, the old
 * first name, last name and city, and the new title, first name, last name and city.
 * DoProcessExecute passes all of them to the receiver's EditData. Only the new values include a
 * title; there is no old title. The receiver's result is returned unchanged after logging.
 */
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Edit Data Command
    /// </summary>
    internal class CWCSEditDataCommand : CWCSAbstractCommand
    {
        /// <summary>
        /// Unlike the other commands, these fields have no z prefix and share the constructor
        /// parameters' names, so the constructor must use "this." to assign them instead of the
        /// parameters.
        /// </summary>
        string oldFirstName = string.Empty;
        string oldLastName = string.Empty;
        string oldCity = string.Empty;
        string customerCode = string.Empty;

        string newTitle = string.Empty;
        string newFirstName = string.Empty;
        string newLastName = string.Empty;
        string newCity = string.Empty;

        //-------------------------------------------------------------------------
        internal CWCSEditDataCommand(string oldFirstName, string oldLastName, string oldCity, string customerCode,
                                    string newTitle, string newFirstName, string newLastName, string newCity)
            : base()
        {
            // Binds the command to the configuration entry keyed "EditData".
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.EditData.ToString()];

            this.oldFirstName = oldFirstName;
            this.oldLastName = oldLastName;
            this.oldCity = oldCity;
            this.customerCode = customerCode;

            this.newTitle = newTitle;
            this.newFirstName = newFirstName;
            this.newLastName = newLastName;
            this.newCity = newCity;
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            // Customer code goes first here although the constructor takes it fourth; the old
            // values then come before the new ones.
            bool result = receiver.EditData(customerCode, oldFirstName, oldLastName, oldCity, newTitle, newFirstName, newLastName, newCity);
            if (result)
            {
                CEventLogger.Instance.Info(
                    "Edit Data Command done without errors");
                return result;
            }
            CEventLogger.Instance.Error(
                "An Error Occours in Edit Data Command; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return result;
        }
    }
}
