/*
 * Writes a value to a named parameter on the receiver. The constructor captures the name and value
 * and binds the command to its configuration entry. DoProcessExecute calls SetParameter, logs the
 * name and value on success or the receiver's last error on failure, and returns the receiver's
 * boolean unchanged. Unlike the get variant, success is decided by the receiver, not by inspecting
 * a value.
 */
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Set Parameter Command
    /// </summary>
    internal class CWCSSetParameterCommand : CWCSAbstractCommand
    {
        string zParameterName = string.Empty;
        string zValue = string.Empty;
        //-------------------------------------------------------------------------
        /// <summary>
        /// Imposta al valore value il parametro parameterName.
        /// </summary>
        /// <param name="parameterName">Nome del parametro.</param>
        /// <param name="value">Valore da impostare</param>
        internal CWCSSetParameterCommand(string parameterName, string value)
            : base()
        {
            // Binds the command to the configuration entry keyed "SetParameter".
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.SetParameter.ToString()];
            zParameterName = parameterName;
            zValue = value;

        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            // A null or empty zValue is passed through as given; no check is made here before the
            // call.
            bool cmdResult = receiver.SetParameter(zParameterName, zValue);
            if (cmdResult)
            {
                CEventLogger.Instance.Info(
                    "Set Parameter Command done without errors; " +
                    "ParameterName: " + zParameterName + " Value: " + zValue);
                return cmdResult; 
            }
                CEventLogger.Instance.Error(
                "An Error Occours in Set Parameter Command; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return cmdResult;
        }
    }
}
