using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Form of a KNX group address in a duplication change method
    /// (BIG.GetNewAddressOnAddressAndChangeMethod): 3-level "main/middle/sub", 2-level
    /// "main/sub", free "n". The numbers are written in the change method text
    /// ("Format$xx$..."), in the order the duplication grid lists the forms.
    /// </summary>
    [ComVisible(true)]
    public enum AddressFormat
    {
        Three_Level = 0,
        Two_Level = 1,
        Free_Level = 2,
        Command = 3
    }
}
