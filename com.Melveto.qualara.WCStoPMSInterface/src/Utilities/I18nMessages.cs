/*
 * Pairs the error code and its description for the hardware-key-not-enabled case as constants,
 * which are copied into callers at compile time.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Utilities
{
    class I18nMessages
    {
        #region Definizioni valori costanti
        internal const Int32 ERROR_CODE_HW_KEY_NOT_ENABLED_INT = 1111;
        internal const String ERROR_DESCRIPTION_HW_KEY_NOT_ENABLED_STR = "Hardware Key Not Enabled";
        #endregion
    }
}
