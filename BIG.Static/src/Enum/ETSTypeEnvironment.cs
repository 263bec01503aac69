/*
 * Kinds of space in an ETS building structure: Building to Ground take 0 to 8, Unknown 99, and
 * Undefined and Ignore 100 and 101.
 */
namespace BIG.Static.Enum
{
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
        Ignore = 101,
        // Names used by the ETS import (002).
        BUILDING = Building,
        BUILDINGPART = BuildingPart,
        FLOOR = Floor,
        STAIRWAY = Stairway,
        ROOM = Room,
        CORRIDOR = Corridor,
        DISTRIBUTIONBOARD = DistributionBoard,
        AREA = Area,
        GROUND = Ground,
        /// <summary>
        /// Each upper-case and ETS_ENV_ name is an alias of a member above, so a value converts
        /// back under either name.
        /// </summary>
        ETS_ENV_BUILDING = Building,
        ETS_ENV_BUILDINGPART = BuildingPart,
        ETS_ENV_FLOOR = Floor,
        ETS_ENV_STAIRWAY = Stairway,
        ETS_ENV_ROOM = Room,
        ETS_ENV_CORRIDOR = Corridor,
        ETS_DISTRIBUTION_BOARD = DistributionBoard,
        ETS_ENV_AREA = Area,
        ETS_ENV_GROUND = Ground,
        /// <summary>
        /// Story, Open_Area and DistribuzioneBoard give other names to Floor, Ground and
        /// DistributionBoard.
        /// </summary>
        Story = Floor,
        Open_Area = Ground,
        DistribuzioneBoard = DistributionBoard
    }
}
