using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum BIGLogicOperandKind
    {
        Unknown = 0,
        Address = 1,
        blokAddress = 2,
        blokValue = 3,
        boADDRESS = 4,
        bolkAddress = 5,
        bolkAddressState = 6,
        bolkNumber = 7,
        boVALUE = 8,
        Calendar = 9,
        DeviceState = 10,
        DeviceValue = 11,
        DontCare = 12,
        Empty = 13,
        FixedValue = 14,
        Leave = 15,
        NumericValue = 16,
        ObjectAddress = 17,
        Point = 18,
        Value = 19
    }
}
