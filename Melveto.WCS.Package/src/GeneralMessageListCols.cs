// The columns of the alarm message lists (MainForm), whose names (ToString) are the column names
// of the tables tabActiveAlarmMessage / tabNotActiveAlarmMessage; written from its callers.
namespace Melveto.WCS.Package
{
    public enum GeneralMessageListCols
    {
        Guid,
        Icon,
        Timestamp,
        Location,
        Event,
        Priority,
        TimestampSolution,
        Pcname,
        Username,
        ToDelete
    }
}
