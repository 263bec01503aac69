/*
 * Serves translations and workstations to COM callers from two cached lists, backed by a bigQuery
 * object. Readers use a cached list when one is loaded and otherwise report zero or null. Database
 * work goes to bigQuery and returns false, null or an empty string when it is absent. The Clear
 * methods drop a cache by setting it to null.
 */
using BIG.Database.Classes;
using System;
using System.Collections.Generic;

namespace BIG.Database
{
    public partial class DatabaseCOMInterface : IDatabaseCOMInterface
    {
        public int TranslationCount() { return listTranslation != null ? listTranslation.Count : 0; }

        /// <summary>
        /// Returns null when no list is loaded or Index is at or past Count; for a list of 3 items,
        /// Index 3 gives null.
        /// </summary>
        public BIGTranslationDB GetTranslation(int Index) { return listTranslation != null && Index < listTranslation.Count ? listTranslation[Index] : null; }
        /// <summary>
        /// Looks in the cached list first and queries the database only on a miss, so a translation
        /// outside the cache can still be found.
        /// </summary>
        public BIGTranslationDB GetTranslationByID(int ID)
        {
            List<BIGTranslationDB> tmpList = null;

            BIGTranslationDB result = null;

            if (listTranslation != null)
            {
                int index = listTranslation.FindIndex(Translation => Translation.ID == ID);
                if (index > -1)
                {
                    result = listTranslation[index];
                }
            }

            if(result == null && bigQuery != null)
            {
                Exception dbException = null;
                bigQuery.GetTranslationByWhere(" TRANSLATION.ID = " + ID, out tmpList, out dbException);

                // Only the first returned row is used, and no rows leaves result null.
                if (tmpList != null && tmpList.Count > 0)
                {
                    result = tmpList[0];
                }
            }

            return result;
        }

        public void ClearTranslationList()
        {
            if (listTranslation != null)
            {
                listTranslation.Clear();
                // Setting the list to null makes TranslationCount return 0 and sends later
                // GetTranslationByID calls to the database.
                listTranslation = null;
            }
        }

        public bool ExportTranlations(string FilePath)
        {
            return bigQuery != null ? bigQuery.ExportTranlations(FilePath) : false;
        }

        public bool ImportTranlations(string FilePath, string CurrentUsername)
        {
            return bigQuery != null ? bigQuery.ImportTranlations(FilePath, CurrentUsername) : false;
        }

        public bool ReplaceIdentifyTranslation(string OldIdentify, string NewIdentify)
        {
            return bigQuery != null ? bigQuery.ReplaceIdentifyTranslation(OldIdentify, NewIdentify) : false;
        }

        public bool LoadWorkstations()
        {
            // Clearing first means an unavailable or failed query leaves no stale workstations
            // behind.
            ClearWorkstationList();
            return bigQuery != null ? bigQuery.GetWorkstationByWhereClause("", out listWorkstation) : false;
        }

        public void ClearWorkstationList()
        {
            if (listWorkstation != null)
            {
                listWorkstation.Clear();
                listWorkstation = null;
            }
        }

        public int WorkstationCount() { return listWorkstation != null ? listWorkstation.Count : 0; }

        public BIGWorkstationDB GetWorkstation(int Index) { return listWorkstation != null && Index < listWorkstation.Count ? listWorkstation[Index] : null; }

        public string GetRoomNameFromAddress(string InstanceGUID, string Address)
        {
            return bigQuery != null ? bigQuery.GetRoomNameFromAddress(InstanceGUID, Address) : "";
        }
    }
}
