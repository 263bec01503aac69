/*
 * Holds a device record together with its AB text and a visibility flag.
 */
using BIG.Database.Classes;

namespace BIG.Database.WCS.Models
{
    public class ThermostatDevice
    {
        public bool Visible {get; set; }
        public string AB { get; set; }
        public BIGDeviceDB Device { get; set; }
    }
}
