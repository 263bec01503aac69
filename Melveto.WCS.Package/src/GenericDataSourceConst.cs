// The names Configuration passes to BIGServer3.Refresh, written from its callers: the reserved
// server GUID, the reserved refresh addresses and the data format, with the values the other refresh
// calls of the console pass as literals ("11111111-1111-1111-1111-111111111111", "RESERVED_...",
// "STRING", message mask 0).
namespace Melveto.WCS.Package
{
    public static class GenericDataSourceConst
    {
        public const string ServerGuid = "11111111-1111-1111-1111-111111111111";
        public const string DB_BIGLOGICS_REFRESH = "RESERVED_DB_BIGLOGICS_REFRESH";
        public const string Mask_RESERVED_REQUEST_RELOAD_OTHERFAILEDOPERATIONTIMING = "RESERVED_REQUEST_RELOAD_OTHERFAILEDOPERATIONTIMING";
        public const string Transcodification_Standard = "STRING";
    }

    public enum MessageMask
    {
        AddressNotUsed = 0
    }

    /// <summary>The console's copy of the master-function core timings it edits
    /// (SETTINGS "CoreManager_OtherFailedOperation_WaitAfterWrite", seconds).</summary>
    public class MasterFunctionWC
    {
        public int OtherFailedOperation_WaitAfterWrite;
    }
}
