/*
 * Carries one reservation as a mutable data object: stay dates kept as text, accommodation and
 * room identifiers and names, presence, guest name, email and phone, a validity flag and an
 * integer unpaid balance.
 */
namespace BIG.Calrara.Managers.AccessManager.Models.CiaoManager
{
    public class CiaoManagerReservation
    {
        #region Private Members
        /// <summary>
        /// Every string field starts as an empty string, the id and balance at zero and the flag at
        /// false, so a new instance yields no null until a setter is given one.
        /// </summary>
        private int _id = 0;
        /// <summary>
        /// Dates are kept as plain text with no parsing or format check here, so any comparison or
        /// date arithmetic must parse them first.
        /// </summary>
        private string _from_date = "";
        private string _to_date = "";
        private string _accomodation_id = "";
        private string _accomodation_name = "";
        private string _presence = "";
        private string _guest_first_name = "";
        private string _guest_last_name = "";
        private bool _valid = false;
        /// <summary>
        /// Stored as an int, so a fractional amount cannot be held and must be rounded or scaled
        /// before it is assigned.
        /// </summary>
        private int _unpaid_balance = 0;
        private string _room_id = "";
        private string _room_name = "";
        private string _email = "";
        private string _phone = "";
        #endregion
        #region Properties
        public int Id { get => _id; set => _id = value; }
        public bool Valid { get => _valid; set => _valid = value; }
        public string From_date { get => _from_date; set => _from_date = value; }
        public string To_date { get => _to_date; set => _to_date = value; }
        public string Accomodation_id { get => _accomodation_id; set => _accomodation_id = value; }
        public string Accomodation_name { get => _accomodation_name; set => _accomodation_name = value; }
        public string Presence { get => _presence; set => _presence = value; }
        public int Unpaid_balance { get => _unpaid_balance; set => _unpaid_balance = value; }
        public string Guest_first_name { get => _guest_first_name; set => _guest_first_name = value; }
        public string Guest_last_name { get => _guest_last_name; set => _guest_last_name = value; }
        public string Room_id { get => _room_id; set => _room_id = value; }
        public string Room_name { get => _room_name; set => _room_name = value; }
        public string Email { get => _email; set => _email = value; }
        public string Phone { get => _phone; set => _phone = value; }
        #endregion
    }
}
