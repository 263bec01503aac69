/*
 * Read-only tree node for access maintenance: an area exposes its child areas and child
 * environments by index, each with a count, plus a separate EnvironmentsCount.
 */
using System;

namespace BIG.Database.Classes
{
    public interface IBIGAreaForAccessMaintenance
    {
        int ID { get; }
        string CustomDescription { get; }
        int ChildAreasCount { get; }
        BIGAreaForAccessMaintenance ChildArea(int Index);
        int ChildEnvironmentsCount { get; }
        BIGEnvironmentForAccessMaintenance ChildEnvironment(int Index);
        int EnvironmentsCount { get; }
    }
}
