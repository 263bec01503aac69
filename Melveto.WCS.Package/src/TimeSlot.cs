// The time slot IDs named by MainForm (the default slot, ID 1, which new card accesses get, as
// the other pieces of MainForm write with the literal 1).
namespace Melveto.WCS.Package
{
    public enum TimeSlot
    {
        DefaultId = 1
    }
}
