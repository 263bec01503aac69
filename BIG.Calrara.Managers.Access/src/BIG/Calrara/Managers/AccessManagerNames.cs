using BIG.Shared.Classes;

namespace BIG.Calrara.Managers
{
    // Names the access manager uses that no file declared, with the values its twin (CyriDor) writes as literals.

    /// <summary>
    /// Log levels of WCSAccessManager: Generics (service start and stop) at LOG_ALWAYS, Normal at LOG_INFO, Error at LOG_ERROR.
    /// </summary>
    internal enum BIG_LOG
    {
        Normal = Logger.LOG_INFO,
        Error = Logger.LOG_ERROR,
        Generics = Logger.LOG_ALWAYS
    }

    /// <summary>
    /// The log levels WCSAccessManager passes to Logger.Log under the name Priority.
    /// </summary>
    internal static class Priority
    {
        internal const int prLow = Logger.LOG_INFO;
        internal const int prErrorSync = Logger.LOG_ERROR;
        internal const int prErrorAsync = Logger.LOG_ERROR;
    }

    /// <summary>
    /// Object IDs of the notifications the manager sends.
    /// </summary>
    internal enum NotificationMessageType
    {
        /// <summary>
        /// The object ID NotifyMailToClient records for a message written by the manager (the expiring cards), 1 as in its twin.
        /// </summary>
        CustomMessage = 1
    }

    /// <summary>
    /// ACCESS_HISTORY.EVENT of an access record: 1 an access (progress), 2 a key removal, a stand-alone holder or an
    /// exit button (check-out).
    /// </summary>
    internal enum ApplicationHistorySourceType
    {
        hstPROGRESS = 1,
        hstCHECKOUT_OCT = 2
    }
}

namespace BIG.Calrara
{
    /// <summary>
    /// Keys of a device's custom descriptions: 1, the description shown in the console and the app.
    /// </summary>
    internal enum CustomDescriptionType
    {
        WelbeRia3 = 1
    }
}
