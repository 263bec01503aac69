/*
 * Read-only view of an alarm entry in which every member is a getter. It covers when the alarm was
 * raised and solved (each timestamp also as a string), descriptions, an image in both Image and
 * byte-array form, and who solved it, on which workstation and with what notes.
 */
using BIG.Static.Enum;
using BIG.Shared.Classes;

using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    public interface IBIGAlarm
    {
        int ID { get; }
        DateTime TimeStamp { get; }
        string TimestampAsString { get; }
        DateTime SolutionTimeStamp { get; }
        string SolutionTimestampAsString { get; }
        string Description { get; }
        string EnvironmentDescription { get; }
        System.Drawing.Image Image { get; }
        byte[] ImageByteArray { get; }
        string SolutionWorkstation { get; }
        string SolutionNotes { get; }
        string SolutionUserName { get; }
    }
}
