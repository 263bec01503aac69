// The value/description pair the combo boxes of the console bind to (ValueMember "Value",
// DisplayMember "Description"), written from its callers.
namespace Melveto.WCS.Package
{
    public class WCSComboItem<T>
    {
        public WCSComboItem(T value, string description)
        {
            Value = value;
            Description = description;
        }

        public T Value { get; set; }

        public string Description { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
