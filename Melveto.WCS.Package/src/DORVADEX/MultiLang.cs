// The resource-manager part of DORVADEX.MultiLang, whose string properties (MultiLang.Designer.cs)
// read ResourceManager and resourceCulture; written in the pattern of WCS.MultiLang. It reads the
// embedded resource "DORVADEX.MultiLang".
namespace DORVADEX {

    internal partial class MultiLang {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal MultiLang() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DORVADEX.MultiLang", typeof(MultiLang).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
