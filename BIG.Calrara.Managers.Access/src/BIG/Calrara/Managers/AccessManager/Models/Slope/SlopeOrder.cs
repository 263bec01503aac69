namespace BIG.Calrara.Managers.AccessManager.Models.Slope
{
    /// <summary>
    /// The order of a Slope reservation: the customer who made it.
    /// </summary>
    public class SlopeOrder
    {
        #region Private Members
        private SlopeCustomer customer = null;
        #endregion
        #region Properties
        public SlopeCustomer Customer { get => customer; set => customer = value; }
        #endregion
    }

    /// <summary>
    /// The lodging (room) of a Slope reservation; its name is the room number.
    /// </summary>
    public class SlopeRoom
    {
        #region Private Members
        private string id = "";
        private string name = "";
        #endregion
        #region Properties
        public string Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        #endregion
    }

    /// <summary>
    /// A customer's phone number as Slope sends it.
    /// </summary>
    public class SlopeCustomerPhoneNumber
    {
        #region Private Members
        private string id = "";
        private string number = "";
        #endregion
        #region Properties
        public string Id { get => id; set => id = value; }
        public string Number { get => number; set => number = value; }
        #endregion
    }
}
