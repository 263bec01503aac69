/*
 * Holds one row linking a card to an environment for access maintenance: the row id, environment
 * id, room number, environment description, and the valid and locked flags. Both flags default to
 * false. The two text setters pass values through Conversion.DelphiValueToString before storing
 * them, while the ints and bools are stored as given.
 */
namespace BIG.Database.Classes
{
    public class BIGCardEnvironmentForAccessMaintenance
    {
        private int id = 0;
        private int idEnvironment = 0;
        private string roomNumber = "";
        private string environmentDescription = "";
        private bool isValid = false;
        private bool locked = false;

        //---------------------------------------------------------
        // Properties and Fields
        //---------------------------------------------------------
        public int ID
        {
            get { return this.id; }
            set { this.id = value; }
        }
        public int IDEnvironment
        {
            get { return this.idEnvironment; }
            set { this.idEnvironment = value; }
        }
        public string EnvironmentDescription
        {
            get { return this.environmentDescription; }
            set { this.environmentDescription = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public string RoomNumber
        {
            get { return this.roomNumber; }
            set { this.roomNumber = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public bool IsValid
        {
            get { return this.isValid; }
            set { this.isValid = value; }
        }
        public bool Locked
        {
            get { return this.locked; }
            set { this.locked = value; }
        }
    }
}
