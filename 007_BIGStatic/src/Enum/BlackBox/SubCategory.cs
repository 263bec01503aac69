namespace BIG.Static.Enum.BlackBox
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum SubCategory
    {
        All = -1,
        Unknown = 0,

        /// <summary>
        /// These restart at 6001 and overlap Category numbers such as
        /// Configurations_Calendars_Calendars, so a stored number needs its enum type kept
        /// alongside it.
        /// </summary>
        Configurations_Gateways_CardProgrammer_5577 = 6001,
        Configurations_Gateways_CardProgrammer_eElecton = 6002,
        Configurations_Gateways_CardProgrammer_Gewiss = 6003,
        Configurations_Gateways_CardProgrammer_Schneider = 6004,
        Configurations_Gateways_CardProgrammer_Siemens = 6005,
        Configurations_Gateways_CardProgrammer_MelvetoWC = 6006,
        Configurations_Gateways_CardProgrammer_MelvetoWCP = 6007,
        Configurations_Gateways_CardProgrammer_Mifare = 6008,
    }
}
