// One row of the check-in list (MainForm.LoadCustomerCheckIn): a customer card waiting to be
// written, read from the columns of that query; the grid binds to its properties. Sorted by surname,
// then name.
using System;
using System.Data.SqlClient;

namespace Melveto.WCS.Package
{
    public class CustomerCheckIn : IComparable<CustomerCheckIn>
    {
        public CustomerCheckIn(ref SqlDataReader reader)
        {
            CustomerTitle = Convert.ToString(reader["Title"]);
            CustomerSurname = Convert.ToString(reader["Surname"]);
            CustomerName = Convert.ToString(reader["Name"]);
            CardID = Convert.ToInt32(reader["IDCard"]);
            CardIdentification = Convert.ToString(reader["NCard"]);
            CardState = Convert.ToInt32(reader["StateCard"]);
            Accesses = Convert.ToString(reader["Accesses"]);
        }

        public int CardID { get; set; }
        public string CustomerTitle { get; set; }
        public string CustomerSurname { get; set; }
        public string CustomerName { get; set; }
        public string CardIdentification { get; set; }
        public int CardState { get; set; }
        public string Accesses { get; set; }

        public int CompareTo(CustomerCheckIn other)
        {
            if (other == null)
                return 1;
            int result = string.Compare(CustomerSurname, other.CustomerSurname, StringComparison.CurrentCultureIgnoreCase);
            return result != 0 ? result : string.Compare(CustomerName, other.CustomerName, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
