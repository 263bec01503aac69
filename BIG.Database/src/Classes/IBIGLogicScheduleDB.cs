/*
 * Declares a weekly schedule for a logic, tied by IDBigLogic. Each of the seven weekdays has an
 * ActiveOn flag and a time string, and the schedule also carries an IDEnvironment and the shared
 * record members.
 */
namespace BIG.Database.Classes
{
    public interface IBIGLogicScheduleDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        int IDBigLogic { get; set; }

        bool ActiveOnMonday { get; set; }

        bool ActiveOnTuesday { get; set; }

        bool ActiveOnWednesday { get; set; }

        bool ActiveOnThursday { get; set; }

        bool ActiveOnFriday { get; set; }

        bool ActiveOnSaturday { get; set; }

        bool ActiveOnSunday { get; set; }

        /// <summary>
        /// The seven time properties are strings, one per weekday, and are set independently of the
        /// ActiveOn flags. The type enforces no time format.
        /// </summary>
        string MondayTime { get; set; }

        string TuesdayTime { get; set; }

        string WednesdayTime { get; set; }

        string ThursdayTime { get; set; }

        string FridayTime { get; set; }

        string SaturdayTime { get; set; }

        string SundayTime { get; set; }

        #region External Properties

        /// <summary>
        /// IDEnvironment sits in the External Properties region but is settable like the rest.
        /// </summary>
        int IDEnvironment { get; set; }

        #endregion
    }
}
