using System;

namespace BIG.Database.Classes
{
    /// <summary>
    /// The OnMacroOutputValueChanged_Handler.
    /// </summary>
    /// <param name="InstanceGUID_Address">The InstanceGUID_Address<see cref="string"/>.</param>
    /// <param name="Value">The Value<see cref="string"/>.</param>
    /// <param name="HiLevelDataFormat">The HiLevelDataFormat<see cref="BIG.Static.Enum.HiLevelDataFormat"/>.</param>
    public delegate void OnMacroOutputValueChanged_Handler(string InstanceGUID_Address, string Value, BIG.Static.Enum.HiLevelDataFormat HiLevelDataFormat);

    /// <summary>
    /// The OnMacroInputSignalValueChanged_Handler.
    /// </summary>
    public delegate void OnMacroInputSignalValueChanged_Handler();

    /// <summary>
    /// The OnMacroOptionalInputValueChanged_Handler.
    /// </summary>
    /// <param name="Index">The Index<see cref="int"/>.</param>
    public delegate void OnMacroOptionalInputValueChanged_Handler(int Index);
}
