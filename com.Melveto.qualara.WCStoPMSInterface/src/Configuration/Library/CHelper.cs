/*
 * Defines "key" as a constant attribute name for configuration code.
 */
namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
    internal class CHelper
    {
        #region Constants

        internal const string KEY_ATTRIBUTE_NAME_STR = "key";

        #endregion
    }
}
