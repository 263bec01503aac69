/*
 * Builds an initial DataProcess area tree by copying the access-maintenance areas, but only while
 * the area lookup with an empty filter returns false. Both GenerateGroupOfEnvironmentFromEtsArea
 * overloads run the same steps; one uses a connection the caller passes by ref, the other calls
 * helper overloads without one. The steps are: check for areas, clone each access-maintenance area
 * with CloneArea, then create a "NO AREA" area and link to it the environments returned as having
 * no area. CloneArea copies a subtree recursively and saves each new area before its children, so
 * their links can use its ID.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Returns true only when the access-maintenance areas were read and cloned. When
        /// GetAreasByWhereClause succeeds, it returns false and does nothing. The "NO AREA" step
        /// never changes the result.
        /// </summary>
        public bool GenerateGroupOfEnvironmentFromEtsArea(ref SqlConnection Connection)
        {
            bool ret = false;

            try
            {
                List<BIGAreaDB> BIGAreas;

                if (!GetAreasByWhereClause(ref Connection, "", out BIGAreas, true))
                {
                    List<BIGAreaForAccessMaintenance> AreaForAccessMaintenances;

                    if (GetAreaForAccessMaintenanceByInstanceGUID(ref Connection, "", out AreaForAccessMaintenances, false))
                    {
                        for (int i=0;i< AreaForAccessMaintenances.Count;i++)
                        {
                            CloneArea(AreaForAccessMaintenances[i],  AreaKind.DataProcess);
                        }
                        ret = true;
                    }

                    // The catch-all area is created only when there was at least one
                    // access-maintenance area to copy.
                    if (AreaForAccessMaintenances.Count > 0)
                    {
                        BIGAreaDB BIGArea = new BIGAreaDB(ref _bigLogger, _connectionString, true);
                        BIGArea.AreaDescription = "NO AREA";
                        BIGArea.AreaKind = AreaKind.DataProcess;
                        BIGArea.CustomAreaDescription = "NO AREA";
                        // Every generated area, here and in CloneArea, gets this same fixed
                        // InstanceGuid string.
                        BIGArea.InstanceGuid = "11111111-1111-1111-1111-111111111111";
                        BIGArea.SaveChanges("system");

                        List<BIGEnvironmentDB> BIGEnvironments;

                        // This runs after all clones are saved, so the environment links written
                        // by CloneArea are already stored when this lookup reads the environments.
                        if (GetEnvironmentsWithoutArea(ref Connection, true, out BIGEnvironments))
                        {
                            for (int i = 0; i < BIGEnvironments.Count; i++)
                            {
                                BIGEnvironmentAreaDB BIGEnvironmentArea = new BIGEnvironmentAreaDB(ref _bigLogger, _connectionString, true);
                                BIGEnvironmentArea.IDEnvironment = BIGEnvironments[i].ID;
                                // BIGArea.ID is read after SaveChanges, so each link takes the ID
                                // that the save left on the area object.
                                BIGEnvironmentArea.IDArea = BIGArea.ID;
                                BIGEnvironmentArea.SaveChanges("system");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GenerateGroupOfEnvironmentFromEtsArea, exception: ", ex.Message);
                }

                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Performs the same generation as the overload above, through the helper overloads that
        /// take no connection argument.
        /// </summary>
        public bool GenerateGroupOfEnvironmentFromEtsArea()
        {
            bool ret = false;

            try
            {
                List<BIGAreaDB> BIGAreas;

                if (!GetAreasByWhereClause("", out BIGAreas, true))
                {
                    List<BIGAreaForAccessMaintenance> AreaForAccessMaintenances;

                    if (GetAreaForAccessMaintenanceByInstanceGUID("", out AreaForAccessMaintenances, false))
                    {
                        for (int i = 0; i < AreaForAccessMaintenances.Count; i++)
                        {
                            CloneArea(AreaForAccessMaintenances[i], AreaKind.DataProcess);
                        }
                        ret = true;
                    }

                    if (AreaForAccessMaintenances.Count > 0)
                    {
                        BIGAreaDB BIGArea = new BIGAreaDB(ref _bigLogger, _connectionString, true);
                        BIGArea.AreaDescription = "NO AREA";
                        BIGArea.AreaKind = AreaKind.DataProcess;
                        BIGArea.CustomAreaDescription = "NO AREA";
                        BIGArea.InstanceGuid = "11111111-1111-1111-1111-111111111111";
                        BIGArea.SaveChanges("system");

                        List<BIGEnvironmentDB> BIGEnvironments;

                        if (GetEnvironmentsWithoutArea(true, out BIGEnvironments))
                        {
                            for (int i = 0; i < BIGEnvironments.Count; i++)
                            {
                                BIGEnvironmentAreaDB BIGEnvironmentArea = new BIGEnvironmentAreaDB(ref _bigLogger, _connectionString, true);
                                BIGEnvironmentArea.IDEnvironment = BIGEnvironments[i].ID;
                                BIGEnvironmentArea.IDArea = BIGArea.ID;
                                BIGEnvironmentArea.SaveChanges("system");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GenerateGroupOfEnvironmentFromEtsArea, exception: ", ex.Message);
                }

                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Copies oldArea as a new area of areaKind, then copies its child areas depth first, then
        /// links each of oldArea's child environments to the copy. For example, an area with two
        /// child areas holding one environment each produces three new areas and two environment
        /// links.
        /// </summary>
        public BIGAreaDB CloneArea(BIGAreaForAccessMaintenance oldArea, AreaKind areaKind)
        {
            BIGAreaDB newArea = new BIGAreaDB(ref _bigLogger, _connectionString, true);
            try
            {
                newArea.AreaDescription = oldArea.Description;
                newArea.AreaKind = areaKind;
                newArea.CustomAreaDescription = oldArea.CustomDescription;
                newArea.InstanceGuid = "11111111-1111-1111-1111-111111111111";
                newArea.OrderNumber = oldArea.OrderNumber;
                // Saving first gives newArea the ID that the child areas and environment links
                // below refer to.
                newArea.SaveChanges("system");

                for (int i=0;i<oldArea.ChildAreasCount;i++)
                {
                    // Each child is saved once inside the recursive call without a parent, then
                    // saved again here once ParentArea points to the new area.
                    BIGAreaDB BIGArea = CloneArea(oldArea.ChildArea(i), areaKind);
                    BIGArea.ParentArea = newArea.ID;
                    BIGArea.SaveChanges("system");
                }

                for (int i = 0; i < oldArea.ChildEnvironmentsCount; i++)
                {
                    BIGEnvironmentAreaDB BIGEnvironmentArea = new BIGEnvironmentAreaDB(ref _bigLogger, _connectionString, true);
                    BIGEnvironmentArea.IDEnvironment = oldArea.ChildEnvironment(i).ID;
                    BIGEnvironmentArea.IDArea = newArea.ID;
                    BIGEnvironmentArea.SaveChanges("system");
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. The area object is still returned, never null, so the
                // callers' loops go on with the next area.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "CloneArea, exception: ", ex.Message);
                }
            }

            return newArea;
        }

    }
}
