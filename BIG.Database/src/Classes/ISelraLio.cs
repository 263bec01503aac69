using BIGServer3;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="ISelraLio" />.
    /// </summary>
    public interface ISelraLio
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
        /// The SaveChanges.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <param name="BIGSrv3">The BIGSrv3<see cref="BIGServer"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool SaveChanges(string CurrentUsernameEdit, ref BIGServer BIGSrv3);

        /// <summary>
        /// The Delete.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool Delete(string CurrentUsernameEdit);

        #endregion (de)serialize

        #region properties

        /// <summary>
        /// The save changes.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The current username edit.</param>
        /// <param name="ExceptionMessage">The exception message.</param>
        /// <param name="BIGSrv3">The bi gsrv3.</param>
        /// <returns>The System.Boolean.</returns>
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage, ref BIGServer BIGSrv3);

        /// <summary>
        /// Gets or sets the IDCustomer.
        /// </summary>
        int IDCustomer { get; set; }

        /// <summary>
        /// Gets or sets the IDEnvironment.
        /// </summary>
        int IDEnvironment { get; set; }

        /// <summary>
        /// Gets or sets the ArrivalDateAsString.
        /// </summary>
        string ArrivalDateAsString { get; set; }

        /// <summary>
        /// Gets or sets the DepartureDateAsString.
        /// </summary>
        string DepartureDateAsString { get; set; }

        /// <summary>
        /// Gets or sets the NRoom.
        /// </summary>
        string NRoom { get; set; }

        /// <summary>
        /// Gets or sets the State.
        /// </summary>
        ReservationState State { get; set; }

        /// <summary>
        /// Gets the StateAsString.
        /// </summary>
        string StateAsString { get; }

        /// <summary>
        /// Gets or sets a value indicating whether Allday.
        /// </summary>
        bool Allday { get; set; }

        /// <summary>
        /// Gets or sets the ReservationCode.
        /// </summary>
        string ReservationCode { get; set; }

        /// <summary>
        /// Gets or sets the IDBigLogicPreconditioning.
        /// </summary>
        int IDBigLogicPreconditioning { get; set; }

        /// <summary>
        /// Gets or sets the IDBigLogicPreconditioningEnd.
        /// </summary>
        int IDBigLogicPreconditioningEnd { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AutoCheckOut.
        /// </summary>
        bool AutoCheckOut { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AutoCheckIn.
        /// </summary>
        bool AutoCheckIn { get; set; }

        #endregion properties
    }
}
