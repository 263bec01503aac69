/*
 * Key-generation scheme used for a licence, numbered from zero.
 */
namespace BIG.Static.Enum.License
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum GenerationMethod
    {
        Old_2018 = 0,
        Shield_2022 = 1,
    }
}
