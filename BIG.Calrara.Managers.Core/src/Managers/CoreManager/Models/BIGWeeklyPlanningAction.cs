/*
 * Wraps one row of the weekly-planning actions table. The constructor copies the ID, planning ID,
 * day, progressive time and command slot name from the reader's current row into a
 * BIGWeeklyPlanningActionsDB record, which BIGWeeklyPlanning reads through
 * BIGWeeklyPlanningActions.
 */
using System;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Database.Classes;

namespace BIG.Calrara.Managers.CoreManager.Models
{
    class BIGWeeklyPlanningAction
    {
        private Logger bigLogger;
        private BIGWeeklyPlanningActionsDB bigWeeklyPlanningActions;
        private BIGWeeklyPlanning weeklyPlanning;

        public BIGWeeklyPlanningActionsDB BIGWeeklyPlanningActions
        {
            get { return bigWeeklyPlanningActions; }
        }



        /// <summary>
        /// The reader must already be positioned on a row, and it is only read, never advanced. A
        /// column is copied only when it is not DBNull; otherwise the record keeps the value its
        /// own constructor gave. A conversion error is logged and the partly filled object is still
        /// returned.
        /// </summary>
        public BIGWeeklyPlanningAction(ref SqlDataReader Reader, ref Logger BIGLogger, string ConnectionToDB, BIGWeeklyPlanning BIGWeekly)
        {
            try
            {
                weeklyPlanning = BIGWeekly;
                bigLogger = BIGLogger;

                bigWeeklyPlanningActions = new BIGWeeklyPlanningActionsDB(ref bigLogger,ConnectionToDB,true);

                if (!DBNull.Value.Equals(Reader["ID"]))
                {
                    bigWeeklyPlanningActions.ID = Convert.ToInt32(Reader["ID"]);
                }

                if (!DBNull.Value.Equals(Reader["IDWeeklyPlanning"]))
                {
                    bigWeeklyPlanningActions.Idweeklyplanning = Convert.ToInt32(Reader["IDWeeklyPlanning"]);
                }


                if (!DBNull.Value.Equals(Reader["Day"]))
                {
                    bigWeeklyPlanningActions.Day = Convert.ToInt32(Reader["Day"]);
                }

                if (!DBNull.Value.Equals(Reader["ProgressiveTime"]))
                {
                    bigWeeklyPlanningActions.Progressivetime = Convert.ToInt32(Reader["ProgressiveTime"]);
                }

                if (!DBNull.Value.Equals(Reader["Commands"]))
                {
                    bigWeeklyPlanningActions.Commands = Convert.ToString(Reader["Commands"]); 
                }
            }
            catch (Exception e)
            {
                bigLogger.Log(99, "BIGWeeklyPlanningAction " + e.Message);
            }
        }

        /// <summary>
        /// After this, the BIGWeeklyPlanningActions property returns null.
        /// </summary>
        public void Destroy()
        {
            try
            {
                bigWeeklyPlanningActions = null;
            }
            catch (Exception e)
            {
                bigLogger.Log(99, "BIGWeeklyPlanningAction: Reload " + e.Message);
            }
        }

    }
}
