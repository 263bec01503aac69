namespace BIG.Static.Enum
{
    /// <summary>
    /// Building = 0 through Ground = 8 are implicit, and Unknown is fixed at 99. A member added
    /// after Ground takes 9; one added after Unknown takes 100.
    /// </summary>
    public enum EtsTypeEnvironment
    {
        Building,
        BuildingPart,
        Floor,
        Stairway,
        Room,
        Corridor,
        DistributionBoard,
        Area,
        Ground,
        Unknown = 99,
        // Names used by BIG.Database callers.
        Undefined = 100,
        Ignore = 101
    }
}
