/*
 * Interface for a calendar record with a name, description, active flag, system-defined marker,
 * kind, country code and an int colour, plus the common persistence members. Single days can be
 * included or excluded by hand. Other calendars can be attached as slaves and removed by object,
 * by ID or all at once. Date series are added and removed here, and day objects are reached by
 * index or by date.
 */
using BIG.Static.Enum;

using System;
using System.Data.SqlClient;
using BIG.Database.Classes;

namespace BIG.Database.Classes
{
    public interface IBIGCalendarDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        String ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out String ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);

        string Name { get; set; }
        string Description { get; set; }
        bool Active { get; set; }
        CalendarSystemDefined SystemDefined { get; set; }
        CalendarKind Kind { get; set; }
        string CountryCode { get; set; }
        int Color { get; set; }

        //Manuali onboard, da usare in interfaccia utente. Simili ai programmi utenti:
        //In pratica vanno a creare automatismi di inclusione/esclusione nelle serie delle date(calendarserie) e vanno a effettuare gli adeguamenti neccesari
        bool IncludeDay(int Day, int Month,int Year);
        bool ExcludeDay(int Day, int Month, int Year);


        //Calendari salvi alla base di questo
        int GetSlaveCalendarCount();
        BIGCalendarDB GetSlaveCalendar(int Index);
        /// <summary>
        /// AddSlaveCalendar reports its outcome as a bool; SlaveCalendarAlreadyPresent takes a
        /// calendar ID, so a caller can test for a duplicate before attaching.
        /// </summary>
        bool AddSlaveCalendar(BIGCalendarDB SlaveCalendar);
        bool RemoveSlaveCalendar(BIGCalendarDB SlaveCalendar);
        bool RemoveSlaveCalendar(int SlaveCalendarID);
        bool RemoveAllSlaveCalendars();

        //Serie e giorni
        int GetCalendarSeriesCount();
        BIGCalendarSerieDB GetCalendarSerie(int Index);
        /// <summary>
        /// Takes no data and returns an int. Removing a series, unlike adding one, requires the
        /// current user's name.
        /// </summary>
        int AddNewCalendarSerie();
        void RemoveCalendarSerie(string CurrentuserLogged, BIGCalendarSerieDB CalendarSerie);
        void RemoveCalendarSerie(string CurrentuserLogged, int IDCalendarSerie);
        void RemoveAllCalendarSeries(string CurrentuserLogged);

        int GetDaysCount();
        BIGCalendarDay GetDay(int Index);
        /// <summary>
        /// The window is given as separate month and year pairs, so it can cross a year boundary;
        /// ForceClearDays is passed with every load.
        /// </summary>
        bool LoadDaysByRange(int FromMonth, int FromYear, int ToMonth, int ToYear, bool ForceClearDays);
        BIGCalendarDay GetDayByDate(int Day, int Month, int Year);
        bool IsDayInCalendar(int Day, int Month, int Year);
        /// <summary>
        /// Returns a plain DateTime rather than a nullable one, so the signature gives no separate
        /// signal for the case where no later day exists.
        /// </summary>
        DateTime GetFirstDayAfterDate(DateTime ReferenceDay);
        bool SlaveCalendarAlreadyPresent(int IDCalendar);

    }
}
