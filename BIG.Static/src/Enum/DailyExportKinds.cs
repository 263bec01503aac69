using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    // Enums the daily history export of the core manager (026, DalsaLix_DailyExport.cs) names; the
    // values are the numbers the other copy of that export (WCSCoreManager.cs) writes in the same
    // queries and log calls.

    /// <summary>
    /// Kind of a log row (BIGLOGICS_LOG.KIND) and the log level the export writes with.
    /// </summary>
    [ComVisible(true)]
    public enum BIGLogsType
    {
        Alarm = 2,
        Typed = 99
    }

    /// <summary>
    /// STATE of an alarm row in BIGLOGICS_LOG.
    /// </summary>
    [ComVisible(true)]
    public enum AlarmState
    {
        SET = 2
    }

    /// <summary>
    /// EVENT of a row in ACCESS_HISTORY.
    /// </summary>
    [ComVisible(true)]
    public enum EventGestore
    {
        FINE_ASCOLTO_FINE_EVENTO = 1,
        FINE_EVENTO = 2
    }

    /// <summary>
    /// RESULT_EVENT of a row in ACCESS_HISTORY.
    /// </summary>
    [ComVisible(true)]
    public enum EventResult
    {
        ACCESS = 0,
        PRESENCE_REMOVED = 40,
        PRESENCE = 60
    }
}
