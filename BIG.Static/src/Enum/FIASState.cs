namespace BIG.Static.Enum
{
    /// <summary>
    /// State of a FIAS record row (PMS_FIAS_GI, _GO, _GC, _KR, _KD, _KM) as the FIAS interface polls it: the client
    /// inserts a received record as FIASRecordStatus.NEW (= RECEIVE), the interface handles RECEIVE rows and marks them READ.
    /// </summary>
    public enum FIASState
    {
        RECEIVE = FIASRecordStatus.Inserted,
        READ = FIASRecordStatus.Managed
    }
}
