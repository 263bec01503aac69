namespace BIG.Static.Enum.BlackBox
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum Area
    {
        All = -1,

        Unknown = 0,

        /// <summary>
        /// For values 1 to 9, the Section hundreds and the Category thousands equal this number;
        /// for example, Settings 7 gives 701 and 7001.
        /// </summary>
        Supervision = 1,
        AccessControl = 2,
        GroupAddresses = 3,
        ScenariosAndSchedules = 4,
        LogicsAndAlarms = 5,
        Configurations = 6,
        Settings = 7,
        History = 8,
        Communications = 9,

        PMS = 10,
        SmartComponent = 11,
    }
}
