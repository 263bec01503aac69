// Three names the areas-tree drop handler (Configuration.AreaTreeDrop, a piece from another version) reads
// from ConstantsTranslatable and this version does not hold. Their translations are not in this
// repository, so each gives its own name as its text (no string id is known to look up).
namespace Melveto.WCS
{
    partial class ConstantsTranslatable
    {
        public static string DeviceGroupware { get { return "DeviceGroupware"; } }

        public static string Master_Function_Thermoregulation { get { return "Master_Function_Thermoregulation"; } }

        public static string NodoMasterEnv { get { return "NodoMasterEnv"; } }
    }
}
