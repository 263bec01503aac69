/*
 * Pairs a device ID and a room ID with a property string. All three are set by the constructor and
 * held in public fields.
 */
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class UserAddressDeviceRoomProperty
    {
        public int idDevice;
        public int idRoom;
        public string property = "";

        public UserAddressDeviceRoomProperty(int IDDevice, int IDRoom, string Property)
        {
            this.idDevice = IDDevice;
            this.idRoom = IDRoom;
            this.property = Property;
        }
    }
}
