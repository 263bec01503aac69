/*
 * Describes a time slot record with the same ID, save and delete members as the other record
 * interfaces, a flag for each weekday, and twenty-four boolean strips numbered 0 to 23.
 */
using System.Data.SqlClient;
using BIG.Static.Enum;
using BIG.Static;
using BIG.Shared.Classes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Mail;
using System.Net.Mime;

namespace BIG.Database.Classes
{
    public interface IBIG24TimeSlotDB
    {
        /// <summary>
        /// These identity and persistence members match IBIGAbstractClassDB, but this interface
        /// does not inherit it. Implementers therefore need not supply TimeStamp, ToSave,
        /// TraceActive, UpdatePreviousValues or CompareTo.
        /// </summary>
        int ID { get; set; }
        string UserNameEdit { get; set; }
        string ConnectionString { get; set; }
        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);


        bool ActiveOnMonday { get; set; }
        bool ActiveOnTuesday { get; set; }
        bool ActiveOnWednesday { get; set; }
        bool ActiveOnThursday { get; set; }
        bool ActiveOnFriday { get; set; }
        bool ActiveOnSaturday { get; set; }
        bool ActiveOnSunday { get; set; }
        /// <summary>
        /// Each strip is its own property rather than an array element, so code that walks them
        /// must name all twenty-four, TimeStrip0 through TimeStrip23.
        /// </summary>
        bool TimeStrip0 { get; set; }
        bool TimeStrip1 { get; set; }
        bool TimeStrip2 { get; set; }
        bool TimeStrip3 { get; set; }
        bool TimeStrip4 { get; set; }
        bool TimeStrip5 { get; set; }
        bool TimeStrip6 { get; set; }
        bool TimeStrip7 { get; set; }
        bool TimeStrip8 { get; set; }
        bool TimeStrip9 { get; set; }
        bool TimeStrip10 { get; set; }
        bool TimeStrip11 { get; set; }
        bool TimeStrip12 { get; set; }
        bool TimeStrip13 { get; set; }
        bool TimeStrip14 { get; set; }
        bool TimeStrip15 { get; set; }
        bool TimeStrip16 { get; set; }
        bool TimeStrip17 { get; set; }
        bool TimeStrip18 { get; set; }
        bool TimeStrip19 { get; set; }
        bool TimeStrip20 { get; set; }
        bool TimeStrip21 { get; set; }
        bool TimeStrip22 { get; set; }
        bool TimeStrip23 { get; set; }
    }
}
