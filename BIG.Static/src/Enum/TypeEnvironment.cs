namespace BIG.Static.Enum
{
    /// <summary>
    /// ENVIRONMENT.TYPE_ENVIRONMENT values under the names the FIAS client uses; the values are EnvironmentType's.
    /// </summary>
    public enum TypeEnvironment
    {
        ROOM = EnvironmentType.Room,
        PMS = EnvironmentType.PMS
    }
}
