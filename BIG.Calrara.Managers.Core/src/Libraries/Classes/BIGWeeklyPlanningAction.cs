/*
 * Holds one row of WEEKLY_PLANNING_ACTIONS for a weekly planning. The constructor copies the ID,
 * IDWeeklyPlanning, Day, ProgressiveTime and Commands columns from the reader's current row into a
 * BIGWeeklyPlanningActionsDB, and a DB-null column leaves that property at its default.
 * BIGWeeklyPlanning keys these objects by Day and ProgressiveTime and reads Commands when a tick
 * matches.
 */
using System;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Shared.Classes;

namespace BIG.Calrara.Libraries.Classes
{
    internal class BIGWeeklyPlanningAction
    {
        private Logger bigLogger;
        private BIGWeeklyPlanningActionsDB bigWeeklyPlanningActions;
        private BIGWeeklyPlanning weeklyPlanning;
        #region GET Methods
        public BIGWeeklyPlanningActionsDB BIGWeeklyPlanningActions
        {
            get { return bigWeeklyPlanningActions; }
        }
        #endregion
        #region CTORs
        /// <summary>
        /// The reader must already be positioned on a row, as it is inside the caller's Read loop,
        /// and it is neither advanced nor closed here. A failure is logged and leaves the
        /// properties set so far.
        /// </summary>
        public BIGWeeklyPlanningAction(ref SqlDataReader Reader, ref Logger BIGLogger,
            String ConnectionToDB, BIGWeeklyPlanning BIGWeekly)
        {
            try
            {
                weeklyPlanning = BIGWeekly;
                bigLogger = BIGLogger;
                bigWeeklyPlanningActions = new BIGWeeklyPlanningActionsDB(ref bigLogger, ConnectionToDB, true);

                if (!Convert.IsDBNull(Reader["ID"]))
                    bigWeeklyPlanningActions.ID = Convert.ToInt32(Reader["ID"]);
                if (!Convert.IsDBNull(Reader["IDWeeklyPlanning"]))
                    bigWeeklyPlanningActions.Idweeklyplanning = Convert.ToInt32(Reader["IDWeeklyPlanning"]);
                if (!Convert.IsDBNull(Reader["Day"]))
                    bigWeeklyPlanningActions.Day = Convert.ToInt32(Reader["Day"]);
                if (!Convert.IsDBNull(Reader["ProgressiveTime"]))
                    bigWeeklyPlanningActions.Progressivetime = Convert.ToInt32(Reader["ProgressiveTime"]);
                if (!Convert.IsDBNull(Reader["Commands"]))
                    bigWeeklyPlanningActions.Commands = Convert.ToString(Reader["Commands"]);
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanningAction " + ex.Message);
            }
        }
        #endregion

        #region Destroy
        /// <summary>
        /// Only drops the row object; after this, BIGWeeklyPlanningActions returns null.
        /// </summary>
        public void Destroy()
        {
            try
            {
                bigWeeklyPlanningActions = null;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanningAction: Reload " + ex.Message);
            }
        }
        #endregion
    }
}
