// stand-in for the ADODB interop assembly (ActiveX Data Objects): only the members 037 calls.
// The connection is a plain holder of its provider, connection string and dynamic properties;
// it never opens anything.
using System.Collections.Generic;

namespace ADODB
{
    public interface Connection
    {
        string ConnectionString { get; set; }
        string Provider { get; set; }
        Properties Properties { get; }
    }

    public class ConnectionClass : Connection
    {
        private readonly Properties properties = new Properties();

        public string ConnectionString { get; set; } = string.Empty;
        public string Provider { get; set; } = string.Empty;
        public Properties Properties => properties;
    }

    public class Properties
    {
        private readonly Dictionary<string, Property> items = new Dictionary<string, Property>();

        // Like ADO, a property is there once it has been named; its value starts empty.
        public Property this[object index]
        {
            get
            {
                string key = index?.ToString() ?? string.Empty;
                if (!items.TryGetValue(key, out Property p))
                {
                    p = new Property(key);
                    items[key] = p;
                }
                return p;
            }
        }
    }

    public class Property
    {
        public Property(string name) { Name = name; }
        public string Name { get; }
        public object Value { get; set; } = string.Empty;
    }
}
