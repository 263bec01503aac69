/*
 * Declares a read-only pair of strings, a Description and a Value, with no setters.
 */
namespace BIG.Database.Classes
{
    public interface IBIGGUIPropertySelectItem
    {
        string Description { get; }

        string Value { get; }
    }
}
