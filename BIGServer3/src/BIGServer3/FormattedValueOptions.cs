/*
 * Chooses whether formatted text holds the value, the name, or both.
 */
namespace BIGServer3 {
    [System.Runtime.InteropServices.GuidAttribute("AAEF7669-D172-4898-B1F7-BC0584E27AC8")]
    public enum FormattedValueOptions : int {
        fvoOnlyValue = 0,
        fvoOnlyName = 1,
        fvoNameAndValue = 2,
    }
}
