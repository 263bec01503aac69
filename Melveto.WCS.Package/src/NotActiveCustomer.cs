// One row of the archived-customers list (MainForm.LoadCustomerNotActiveList), written from its
// callers; the grid binds to its properties.
namespace Melveto.WCS.Package
{
    public class NotActiveCustomer
    {
        public int IDCustomer { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string State { get; set; }
        public string ArrivalDate { get; set; }
        public string DepartureDate { get; set; }
        public string LastRoom { get; set; }
        public bool ToDelete { get; set; }
    }
}
