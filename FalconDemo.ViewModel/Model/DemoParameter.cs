// FalconDemo.Model.DemoParameter, written from ConnectionManagerViewModel: one connection of the
// demo's list, the Falcon connector parameters with the name shown for them and the MAC address
// of the interface they reach. The demo's model is not among the shipped parts.
using Knx.Bus.Common.Configuration;

namespace FalconDemo.Model
{
    public class DemoParameter
    {
        public DemoParameter(ConnectorParameters parameter, string displayName)
        {
            Parameter = parameter;
            DisplayName = displayName;
        }

        public ConnectorParameters Parameter { get; private set; }

        public string DisplayName { get; set; }

        public string MacAddress { get; set; }

        public string Name
        {
            get { return Parameter == null ? null : Parameter.Name; }
        }

        public ConnectorTypes Type
        {
            get { return Parameter == null ? default(ConnectorTypes) : Parameter.Type; }
        }

        /// <summary>
        /// Two entries are the same connection when they wrap the same parameters, or parameters
        /// with the same name and the same connection text.
        /// </summary>
        public override bool Equals(object obj)
        {
            DemoParameter other = obj as DemoParameter;
            if (other == null)
                return false;
            if (ReferenceEquals(Parameter, other.Parameter))
                return true;
            if (Parameter == null || other.Parameter == null)
                return false;
            return Parameter.Name == other.Parameter.Name && Parameter.ToString() == other.Parameter.ToString();
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }
    }
}
