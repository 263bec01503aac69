/*
 * A single calendar day given by day, month and year and flagged FromSerie, with the date series
 * linked to it listed by index.
 */
using System;
using BIG.Static.Enum;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    public interface IBIGCalendarDay
    {
        int Day { get; set; }
        int Month { get; set; }
        int Year { get; set; }
        bool FromSerie { get; set; }
        int SeriesCount();
        BIGCalendarSerieDB GetSerie(int Index);

    }
}
