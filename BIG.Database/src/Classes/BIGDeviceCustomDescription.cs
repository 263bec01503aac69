/*
 * Holds a custom description paired with an integer key, and passes every description assigned
 * through Conversion.DelphiValueToString before storing it. The constructors that take a
 * connection string, a trace flag and a logger ignore these arguments, so both fields keep their
 * defaults until set.
 */
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using System.Data.OleDb;

namespace BIG.Database.Classes
{
    public class BIGDeviceCustomDescription
    {
        private string customDescription = "";
        private int key = 0;
        public string CustomDescription
        {
            get { return customDescription; }
            set { customDescription = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public int Key
        {
            get { return key; }
            set { key = value; }
        }
        //
        public BIGDeviceCustomDescription()
            : base()
        {
        }
        public BIGDeviceCustomDescription(string DBConnectionString, bool TraceActive)
        {
        }
        public BIGDeviceCustomDescription(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
        {
        }
    }
}
