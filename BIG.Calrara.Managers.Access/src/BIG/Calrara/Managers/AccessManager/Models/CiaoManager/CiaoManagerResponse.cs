/*
 * Wraps a reply with a success flag, a numeric timestamp and an array of reservations.
 */
namespace BIG.Calrara.Managers.AccessManager.Models.CiaoManager
{
    public class CiaoManagerResponse
    {
        #region Private Members
        private bool _success = false;
        long _timestamp = 0;
        /// <summary>
        /// Starts as an empty array, not null, so a loop over Reservations of a new instance runs
        /// zero times.
        /// </summary>
        CiaoManagerReservation [] _reservations = new CiaoManagerReservation [0];
        #endregion
        #region Properties
        public bool Success { get => _success; set => _success = value; }
        public long Timestamp { get => _timestamp; set => _timestamp = value; }
        public CiaoManagerReservation [] Reservations { get => _reservations; set => _reservations = value; }
        #endregion
    }
}
