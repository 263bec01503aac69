/*
 * Auto-properties for one plant's connection settings: name, WAN and LAN addresses, card number,
 * credentials, socket port held as a string, and an HTTPS flag for each of LAN and WAN.
 */
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGPlantConfiguration
    {
        public string PlantName { get; set; } = "";
        public string WANAddress { get; set; } = "";
        public string LANAddress { get; set; } = "";
        public int CardNumber { get; set; }
        public string Username { get; set; } = "";
        public string Password { get; set; }  = "";
        public string SocketPort { get; set; }  = "";
        public bool LANHttps { get; set; }
        public bool WANHttps { get; set; }
    }
}
