/*
 * Pairs a card list with a device list; both properties start null until assigned.
 */
using System.Collections.Generic;

namespace BIG.Database.Classes.Web
{
    public class BIGDeviceValidListInfo
    {
        public List<BIGCardDeviceValidList> ListCards { get; set; } = null;
        public List<BIGDeviceList> ListDevices { get; set; } = null;
    }
}
