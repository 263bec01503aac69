// The MultiLang string lookup of this project (the `MultiLang.ml` class its callers name), written
// from its callers: ml_string(id, text) reads entry "_<id>" of the WCS.MultiLang resources for the
// current UI culture and falls back to the caller's own text when the entry is not there.
using System.Globalization;
using System.Windows.Forms;

namespace MultiLang
{
    internal static class ml
    {
        public static string ml_string(int StringID, string Text)
        {
            string value = null;
            try
            {
                value = global::WCS.MultiLang.ResourceManager.GetString("_" + StringID.ToString(), CultureInfo.CurrentUICulture);
            }
            catch (System.Resources.MissingManifestResourceException)
            {
            }
            return value ?? Text;
        }

        /// <summary>Texts of a form are set through ml_string by its ml_UpdateControls; the scan walks
        /// the controls and gives each one its resource text under "<form>.<control>" when there is one.</summary>
        public static void ml_scan_and_translate_objs(Control root, int userId)
        {
            if (root == null)
                return;
            string form = root.FindForm()?.Name ?? root.Name;
            foreach (Control c in root.Controls)
            {
                if (!string.IsNullOrEmpty(c.Name))
                {
                    string value = null;
                    try
                    {
                        value = global::WCS.MultiLang.ResourceManager.GetString(form + "." + c.Name, CultureInfo.CurrentUICulture);
                    }
                    catch (System.Resources.MissingManifestResourceException)
                    {
                    }
                    if (value != null)
                        c.Text = value;
                }
                ml_scan_and_translate_objs(c, userId);
            }
        }
    }
}
