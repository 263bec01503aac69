using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    /// <summary>
    /// Error codes the WCS gives back to a read command (CWCSAbstractCommand.ErrorCode).
    /// </summary>
    internal enum CWCSReadTerminalBusinessLogicErrors
    {
        /// <summary>
        /// The reservation asked for does not exist.
        /// </summary>
        READ_ERROR_RESERVATION_NOT_EXIST = WCSConnectionManager.RESERVATION_NOT_FOUD,
    }
}
