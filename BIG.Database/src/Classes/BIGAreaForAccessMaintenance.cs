/*
 * Builds and queries a tree of areas, each holding child areas and a list of environments. Areas
 * are created from data-reader rows, optionally carrying the row's environment, and are then
 * linked under a parent by AddChildArea, which walks the whole tree looking for the parent ID.
 * Later rows can add environments to an existing area through AddEnvironment. Sort orders each
 * level by order number and custom description, and orders environments by room number.
 * HaveChildArea, SetEnvironmentProperties and AddChildArea recurse through every descendant, while
 * EnvironmentsCount looks only one level down.
 */
using BIG.Static.Enum;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Classe di utility e rappresenta un'area
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGAreaForAccessMaintenance : IBIGAreaForAccessMaintenance, IComparable
    {
        private int id = 0;
        private string description = "";
        private string customDescription = "";
        private int orderNumber = 0;
        /// <summary>
        /// No member reassigns either list after construction, so the null checks on them always
        /// pass.
        /// </summary>
        private List<BIGAreaForAccessMaintenance> childAreas = new List<BIGAreaForAccessMaintenance>();
        private List<BIGEnvironmentForAccessMaintenance> childEnvironments = new List<BIGEnvironmentForAccessMaintenance>();

        /// <summary>
        /// Sorts the direct children and, recursively, every deeper level of child areas.
        /// </summary>
        public void Sort()
        {
            // Environments are sorted only at this level, but each child's own Sort call handles
            // its environments, so every environment list in the subtree ends up sorted.
            if (childAreas != null && childAreas.Count > 0)
            {
                childAreas.Sort();
                foreach (BIGAreaForAccessMaintenance child in childAreas)
                    child.Sort();
            }
            if (childEnvironments != null && childEnvironments.Count > 0)
                childEnvironments.Sort();
        }

        /// <summary>
        /// Orders areas by OrderNumber and breaks ties with the culture-sensitive string comparison
        /// of CustomDescription, so order 2 comes before order 10 whatever the names. Each call
        /// also sorts this area's own child lists as a side effect. A null argument or any other
        /// type throws ArgumentException, because the as-cast yields null in both cases.
        /// </summary>
        public int CompareTo(object obj)
        {
            BIGAreaForAccessMaintenance otherObject = obj as BIGAreaForAccessMaintenance;
            if(otherObject != null)
            {
                if (childAreas != null && childAreas.Count > 0)
                    childAreas.Sort();

                if (childEnvironments != null && childEnvironments.Count > 0)
                    childEnvironments.Sort();

                int result = this.OrderNumber.CompareTo(otherObject.OrderNumber);
                if(result == 0)
                {
                    result = this.CustomDescription.CompareTo(otherObject.CustomDescription);
                }
                return result;
            }
            else
                throw new ArgumentException("Object is not a BIGAreaForAccessMaintenance");
        }

        
        #region PROPRIETÀ

        public int ID
        {
            get { return id; }
        }

        public int OrderNumber
        {
            get { return orderNumber; }
        }
                
        public string Description
        {
            get { return description; }
        }

        public string CustomDescription
        {
            get { return customDescription; }
        }

        public int ChildAreasCount
        {
            get { return childAreas.Count; }
        }

        /// <summary>
        /// Returns null instead of throwing when Index is at or past the end of the list.
        /// </summary>
        public BIGAreaForAccessMaintenance ChildArea(int Index)
        {
            if (childAreas != null && Index < childAreas.Count)
                return childAreas[Index];
            else
                return null;
        }

        /// <summary>
        /// Adds the environment from the current row unless its ID is already in this area. Rows
        /// without ID_ENVIRONMENT are ignored, and so are rows whose TYPE_ENVIRONMENT is
        /// ActiveEnvironments or Hotelorsimilarstructures. A NULL type counts as ActiveEnvironments
        /// and is therefore skipped as well.
        /// </summary>
        public void AddEnvironment(ref SqlDataReader Reader)
        {
            if (!Convert.IsDBNull(Reader["ID_ENVIRONMENT"]))
            {
                BIG.Static.Enum.EnvironmentType environmentType = BIG.Static.Enum.EnvironmentType.ActiveEnvironments;
                if (!Convert.IsDBNull(Reader["TYPE_ENVIRONMENT"]))
                    environmentType = (BIG.Static.Enum.EnvironmentType)Convert.ToInt32(Reader["TYPE_ENVIRONMENT"]);

                if(environmentType != EnvironmentType.ActiveEnvironments && environmentType != EnvironmentType.Hotelorsimilarstructures)
                {
                    BIGEnvironmentForAccessMaintenance newEnv = new BIGEnvironmentForAccessMaintenance();
                    newEnv.ID = Convert.ToInt32(Reader["ID_ENVIRONMENT"]);

                    if (!Convert.IsDBNull(Reader["DESCRIPTION_ENVIRONMENT"]))
                        newEnv.Description = Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]);

                    if (!Convert.IsDBNull(Reader["ENVIRONMENT_CUSTOM_DESCRIPTION"]))
                        newEnv.CustomDescription = Convert.ToString(Reader["ENVIRONMENT_CUSTOM_DESCRIPTION"]);

                    if (!Convert.IsDBNull(Reader["N_ROOM"]))
                        newEnv.NRoom = Convert.ToString(Reader["N_ROOM"]);

                    if (!Convert.IsDBNull(Reader["CustomSetting"]))
                        newEnv.CustomSetting = Convert.ToString(Reader["CustomSetting"]);

                    // FindIndex returns -1 when nothing matches, so index stays negative both for
                    // an empty list and for a new ID. A duplicate ID keeps the existing entry and
                    // drops the newly built one.
                    int index = -1;
                    if(childEnvironments.Count > 0)
                    {
                        index = childEnvironments.FindIndex(env => env.ID == newEnv.ID);
                    }

                    if (index < 0)
                    {
                        childEnvironments.Add(newEnv); 
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same duplicate rule as the reader overload: an environment whose ID is
        /// already in the list is not added, and the object already stored is kept.
        /// </summary>
        public void AddEnvironment(BIGEnvironmentForAccessMaintenance Environment)
        {
            int index = -1;
            if (childEnvironments.Count > 0)
            {
                index = childEnvironments.FindIndex(env => env.ID == Environment.ID);
            }

            if (index < 0)
            {
                childEnvironments.Add(Environment);
            }
        }

        public int ChildEnvironmentsCount
        {
            get { return childEnvironments.Count; }
        }

        public BIGEnvironmentForAccessMaintenance ChildEnvironment(int Index)
        {
            if (childEnvironments != null && Index < childEnvironments.Count)
                return childEnvironments[Index];
            else
                return null;
        }

        /// <summary>
        /// Counts this area's environments plus those held directly by each child area. For
        /// example, an area with 2 environments and two children holding 3 and 1 gives 6.
        /// Environments of grandchild areas are not included.
        /// </summary>
        public int EnvironmentsCount
        {
            get 
            { 
                // inizializzo al numero di ambienti contenuti nell'area
                int environmentTotalCount = this.ChildEnvironmentsCount;

                // conto anche gli ambienti contenuti nelle aree figlie
                if(childAreas != null)
                {
                    for (int currentChildArea = 0; currentChildArea < childAreas.Count; currentChildArea++)
                    {
                        environmentTotalCount += childAreas[currentChildArea].ChildEnvironmentsCount;
                    }
                }
                return environmentTotalCount;
            }
        }

        /// <summary>
        /// Returns true when IDArea is this area or any descendant, searching depth first and
        /// stopping at the first match.
        /// </summary>
        public bool HaveChildArea(int IDArea)
        {
            // controllo se IDArea è l'area corrente
            bool haveArea = id == IDArea;
            
            // se IDArea non è l'area corrente, controllo in tutte le aree figlie dell'area corrente
            if(!haveArea && childAreas != null)
            {
                for(int currentChildArea = 0; currentChildArea < childAreas.Count; currentChildArea++)
                {
                    haveArea = childAreas[currentChildArea].HaveChildArea(IDArea);

                    // se ho trovato l'area cercata esco dal ciclo
                    if (haveArea)
                        break;
                }
            }
            return haveArea;
        }

        /// <summary>
        /// Walks the whole tree and attaches AreaToAdd under every area whose ID equals ParentArea.
        /// When that parent already has a child with the same ID, only the first environment of
        /// AreaToAdd is merged into the existing child. For example, two rows for area 7 under
        /// parent 3, carrying environments 40 and 41, give one child 7 holding both.
        /// </summary>
        public void AddChildArea(int ParentArea, BIGAreaForAccessMaintenance AreaToAdd)
        {
            // se sono rell'area in cui aggiungere la area come figlia:
            // 1) aggiungo se non esiste
            // 2) aggiungo l'ambiento contenuto nella nuova area se c'è 
            if (id == ParentArea)
            {
                int index = -1;
                if (childAreas.Count > 0)
                {
                    index = childAreas.FindIndex(area => area.ID == AreaToAdd.ID);
                }

                if (index < 0)
                {                    
                    childAreas.Add(AreaToAdd);
                }
                else
                {
                    if (AreaToAdd.ChildEnvironmentsCount > 0)
                        childAreas[index].AddEnvironment(AreaToAdd.ChildEnvironment(0));
                }
            }
                
                
            // provvedo a ricercare ricorsivamente il punto nell'albero dove inserire la nuova area
            for (int currentChildArea = 0; currentChildArea < childAreas.Count; currentChildArea++)
            {
                // The search continues into every child, including one just added, so deeper areas
                // whose ID also equals ParentArea receive AreaToAdd as well.
                childAreas[currentChildArea].AddChildArea(ParentArea, AreaToAdd);
            }
        }

        /// <summary>
        /// Applies the four settings to every environment with IDEnvironment in this area and in
        /// all descendant areas, so the same ID appearing in several areas is updated in each of
        /// them. An ID found nowhere changes nothing.
        /// </summary>
        public void SetEnvironmentProperties(int IDEnvironment, AccessStrategy AccessStrategy, EnvironmentDeviceLockedState LockedState, ManufacturerSystem ManufacturerSystem, bool TimeslotEnable)
        {
            int index = -1;
            if (childEnvironments.Count > 0)
            {
                index = childEnvironments.FindIndex(env => env.ID == IDEnvironment);
            }
            
            if(index > -1) // se l'environment è presente nell'area in esame
            {
                childEnvironments[index].AccessStrategy = AccessStrategy;
                childEnvironments[index].DeviceLockedState = LockedState;
                childEnvironments[index].ManufacturerSystem = ManufacturerSystem;
                childEnvironments[index].TimeslotEnable = TimeslotEnable;
            }

            // ricerca l'Environment in tutte le aree figlie
            for (int currentChildArea = 0; currentChildArea < childAreas.Count; currentChildArea++)
            {
                childAreas[currentChildArea].SetEnvironmentProperties(IDEnvironment, AccessStrategy, LockedState, ManufacturerSystem, TimeslotEnable);
            }
        }
        #endregion

        public BIGAreaForAccessMaintenance()
        {
            
        }

        /// <summary>
        /// Reads the area columns from the current row. When addEnvironment is true, it also adds
        /// the row's environment under the same type filter as AddEnvironment. The child list is
        /// still empty at this point, so the environment is added without a duplicate check.
        /// </summary>
        public BIGAreaForAccessMaintenance(ref SqlDataReader Reader, bool addEnvironment)
        {
            
            if (!Convert.IsDBNull(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!Convert.IsDBNull(Reader["DESCRIPTION_AREA"]))
                description = Convert.ToString(Reader["DESCRIPTION_AREA"]);

            if (!Convert.IsDBNull(Reader["AREA_CUSTOM_DESCRIPTION"]))
                customDescription = Convert.ToString(Reader["AREA_CUSTOM_DESCRIPTION"]);

            if (!Convert.IsDBNull(Reader["ORDER_NUMBER"]))
                orderNumber = Convert.ToInt32(Reader["ORDER_NUMBER"]);

            // carico l'eventuale environment contenuto in AREA nel DB
            if (!Convert.IsDBNull(Reader["ID_ENVIRONMENT"]) && addEnvironment)
            {
                BIG.Static.Enum.EnvironmentType environmentType = BIG.Static.Enum.EnvironmentType.ActiveEnvironments;
                if (!Convert.IsDBNull(Reader["TYPE_ENVIRONMENT"]))
                    environmentType = (BIG.Static.Enum.EnvironmentType)Convert.ToInt32(Reader["TYPE_ENVIRONMENT"]);

                if(environmentType != EnvironmentType.ActiveEnvironments && environmentType != EnvironmentType.Hotelorsimilarstructures)
                {
                    BIGEnvironmentForAccessMaintenance newEnv = new BIGEnvironmentForAccessMaintenance();
                    newEnv.ID = Convert.ToInt32(Reader["ID_ENVIRONMENT"]);

                    if (!Convert.IsDBNull(Reader["DESCRIPTION_ENVIRONMENT"]))
                        newEnv.Description = Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]);

                    if (!Convert.IsDBNull(Reader["ENVIRONMENT_CUSTOM_DESCRIPTION"]))
                        newEnv.CustomDescription = Convert.ToString(Reader["ENVIRONMENT_CUSTOM_DESCRIPTION"]);

                    if (!Convert.IsDBNull(Reader["N_ROOM"]))
                        newEnv.NRoom = Convert.ToString(Reader["N_ROOM"]);

                    if (!Convert.IsDBNull(Reader["CustomSetting"]))
                        newEnv.CustomSetting = Convert.ToString(Reader["CustomSetting"]);

                    childEnvironments.Add(newEnv);
                }
            }
        }
    }
}
