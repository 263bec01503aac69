/*
 * Reads one named parameter from the receiver, supplying a default value, and exposes the result
 * through Value. Success is decided here rather than by the receiver: the command succeeds only
 * when the returned value is neither null nor empty. Both outcomes are logged with the parameter
 * name.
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
    /// Get Parameter Command
    /// </summary>
    internal class CWCSGetParameterCommand : CWCSAbstractCommand
    {
        string zParameterName = string.Empty;
        string zDefaultValue = string.Empty;
        /// <summary>
        /// Empty until execution; afterwards it holds exactly what GetParameter returned, which may
        /// be null.
        /// </summary>
        string zValue = string.Empty;
        internal string Value { get { return zValue; } }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Recupera il valore del parametro parameterName
        /// </summary>
        /// <param name="parameterName">Nome del parametro</param>
        /// <param name="defaultValue">Valore di default</param>
        internal CWCSGetParameterCommand(string parameterName, string defaultValue)
            : base()
        {
            // Binds the command to the configuration entry keyed "GetParameter".
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.GetParameter.ToString()];
            zParameterName = parameterName;
            zDefaultValue = defaultValue;
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {

            bool result = false;

            zValue = receiver.GetParameter(zParameterName, zDefaultValue);

            // As a result, a parameter whose value is an empty string is reported as a failure,
            // and the error log then quotes the receiver's last error code and description.
            result = (zValue != null && !zValue.Equals(string.Empty));

            if (result)
            {
                CEventLogger.Instance.Info(

                    "Get Parameter Command done without errors; " +
                    "Parameter Name:" + zParameterName + " -> Value: " + zValue);
            }
            else
            {
                CEventLogger.Instance.Error(
                    "An Error Occours in Get Parameter Command; " + "Parameter Name:" + zParameterName + " " +
                    "Code: " + receiver.LastErrorCode + " " +
                    "Description: " + receiver.LastErrorDescription);

            }
            return result;
        }
    }
}
