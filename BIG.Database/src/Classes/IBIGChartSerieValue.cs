/*
 * Read-only data point of a chart series: a timestamp, its string form and a double value.
 */
using System;
using System.Data.SqlClient;


namespace BIG.Database.Classes
{
    public interface IBIGChartSerieValue
    {
        DateTime Timestamp { get; }
        string TimestampAsString { get; }
        double Value { get; }
    }
}
