namespace BIG.Calrara.Managers.AcccessManager.Models.FIAS
{
    // The field of OracleClient that no file of the part declares (its constructor sets it).
    internal partial class OracleClient
    {
        private BIG.Database.BIGQuery bigQuery;
    }

    /// <summary>
    /// The log levels OracleClient passes to Logger.Log under these names: 1 (LOG_INFO) and 99 (LOG_ALWAYS).
    /// </summary>
    internal enum LogSeverityLevel
    {
        SEV_1 = 1,
        SEV_99 = 99
    }
}
