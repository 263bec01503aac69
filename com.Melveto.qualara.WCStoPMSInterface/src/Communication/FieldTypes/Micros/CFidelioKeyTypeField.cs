using System;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Key type field of a key request; its value is one of the configured key types.
    /// </summary>
    class CFidelioKeyTypeField : CFidelioBaseField
    {
        internal CFidelioKeyTypeField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }

        internal bool isNewKeyRequest()
        {
            return isKeyType(CFidelioConfiguration.KeyTypes.New);
        }

        internal bool isDuplicateKeyRequest()
        {
            return isKeyType(CFidelioConfiguration.KeyTypes.Duplicate);
        }

        private bool isKeyType(CFidelioConfiguration.KeyTypes keyType)
        {
            return CFidelioConfiguration.Instance.KeyTypesColl[keyType].Value.Equals(Value, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
