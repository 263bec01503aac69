using BIG.Static.Enum;
using System;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGTimeSlotDB" />.
    /// </summary>
    public interface IBIGTimeSlotDB
    {
        #region (de)serialize
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets or sets the UserNameEdit.
        /// </summary>
        string UserNameEdit { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionString.
        /// </summary>
        string ConnectionString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ToDelete.
        /// </summary>
        bool ToDelete { get; set; }

        /// <summary>
        /// The SaveChanges.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool SaveChanges(string CurrentUsernameEdit);

        /// <summary>
        /// The SaveChanges.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <param name="ExceptionMessage">The ExceptionMessage<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        /// <summary>
        /// The Delete.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool Delete(string CurrentUsernameEdit);
        #endregion (de)serialize

        #region methods

        /// <summary>
        /// The IsDateTimeInTimeSlot.
        /// </summary>
        /// <param name="dt">The dt<see cref="DateTime"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool IsDateTimeInTimeSlot(DateTime dt);

        /// <summary>
        /// The CreateNewTimeSlot24.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        bool CreateNewTimeSlot24();

        #endregion methods

        #region properties

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the InstanceGUID.
        /// </summary>
        string InstanceGUID { get; set; }

        /// <summary>
        /// Gets or sets the Kind.
        /// </summary>
        TimeSlotKind Kind { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsDefault.
        /// </summary>
        bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets the TimeSlot24.
        /// </summary>
        BIG24TimeSlotDB TimeSlot24 { get; set; }

        /// <summary>
        /// The GetTimeSlots1.
        /// </summary>
        /// <param name="Index">The Index<see cref="int"/>.</param>
        /// <returns>The <see cref="BIG1TimeSlotDB"/>.</returns>
        BIG1TimeSlotDB GetTimeSlots1(int Index);

        /// <summary>
        /// The TimeSlots1Count.
        /// </summary>
        /// <returns>The <see cref="int"/>.</returns>
        int TimeSlots1Count();

        /// <summary>
        /// The AddNewTimeSlot1.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        bool AddNewTimeSlot1();

        /// <summary>
        /// The AddTimeSlot1.
        /// </summary>
        /// <param name="TimeSlot1">The TimeSlot1<see cref="BIG1TimeSlotDB"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool AddTimeSlot1(BIG1TimeSlotDB TimeSlot1);

        /// <summary>
        /// The RemoveTimeSlot1.
        /// </summary>
        /// <param name="TimeSlotID">The TimeSlotID<see cref="int"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool RemoveTimeSlot1(int TimeSlotID);

        /// <summary>
        /// Gets or sets the CurrentState.
        /// </summary>
        TimeSlotState CurrentState { get; set; }

        /// <summary>
        /// The IsCurrentStateChanged.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        bool IsCurrentStateChanged();

        #endregion properties
    }
}
