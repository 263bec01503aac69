using BIG.Static;
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    #region Class

    public class BIGScenario : BIGScenarioSimple
    {
        #region Attributes
        /// <summary>
        /// Stays -1 when the row has a NULL ID_Scene or the parameterless constructor is used, so
        /// -1 means no database identity.
        /// </summary>
        private int id = -1;
        private bool synchronized;
        private bool running;
        private int notificationStartCount;
        private int notificationStopCount;
        private int notificationEndCount;
        private int scheduleCount;
        /// <summary>
        /// The constructor never fills these four lists, so they stay null until a setter assigns
        /// them.
        /// </summary>
        private System.Collections.Generic.List<int> scheduleIDs;
        private System.Collections.Generic.List<int> notificationStartIDs;
        private System.Collections.Generic.List<int> notificationStopIDs;
        private System.Collections.Generic.List<int> notificationEndIDs;
        #endregion

        #region Layer

        #region Constructors
        /// <summary>
        /// Leaves the ID at -1 and the lists null.
        /// </summary>
        public BIGScenario()
        {
        }
        /// <summary>
        /// Reads only the row the reader is already on and never advances it. Every named column
        /// must be in the result set, or the indexer throws even for NULL-tolerant fields.
        /// </summary>
        public BIGScenario(ref SqlDataReader Reader)
        {

            // A NULL column leaves the field at its default: -1 for the ID, false for the flags, 0
            // for the counts.
            if (!System.DBNull.Value.Equals(Reader["ID_Scene"]))
            { id = Convert.ToInt32(Reader["ID_Scene"]); }

            // name, description and executionCode are fields inherited from BIGScenarioSimple.
            if (!System.DBNull.Value.Equals(Reader["NAME"]))
            { name = Conversion.SQLToStr(Reader["NAME"].ToString()); }

            if (!System.DBNull.Value.Equals(Reader["DESCRIPTION"]))
            { description = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString()); }

            if (!System.DBNull.Value.Equals(Reader["TXT"]))
            { executionCode = Conversion.SQLToStr(Reader["TXT"].ToString()); }

            // Any positive value counts as running, so 2 gives true, while 0 or a negative value
            // gives false.
            if (!System.DBNull.Value.Equals(Reader["Running"]))
            { running = (Convert.ToInt32(Reader["Running"]) > 0); }

            if (!System.DBNull.Value.Equals(Reader["Synchronized"]))
            { synchronized = Conversion.GetBoolFromObjectValue(Reader["Synchronized"].ToString()); }

            // Convert.ToInt32 throws on a value that does not fit in an int, for example a bigint
            // count above 2147483647.
            if (!System.DBNull.Value.Equals(Reader["ScheduleCount"]))
            { scheduleCount = Convert.ToInt32(Reader["ScheduleCount"]); }

            if (!System.DBNull.Value.Equals(Reader["NotificationStartCount"]))
            { notificationStartCount = Convert.ToInt32(Reader["NotificationStartCount"]); }

            if (!System.DBNull.Value.Equals(Reader["NotificationStopCount"]))
            { notificationStopCount = Convert.ToInt32(Reader["NotificationStopCount"]); }

            if (!System.DBNull.Value.Equals(Reader["NotificationEndCount"]))
            { notificationEndCount = Convert.ToInt32(Reader["NotificationEndCount"]); }
        }
        #endregion

        #region Public // vlastnosti a akce s vlastnostmi
        /// <summary>
        /// Read-only, because the identity only comes from the ID_Scene column.
        /// </summary>
        public int ID
        {
            get { return id; }
        }
        /// <summary>
        /// Běží aktuálně scéna?
        /// </summary>
        public bool Running
        {
            get { return running; }
            set { running = value; }
        }
        /// <summary>
        /// Scéna pouze čte stav veličin, které zůstávají synchronizovány s fyzickým světem?
        /// </summary>
        public bool Synchronized
        {
            get { return synchronized; }
            set { synchronized = value; }
        }
        /// <summary>
        /// Počet plánů
        /// </summary>
        public int ScheduleCount
        {
            get { return scheduleCount; }
            set { scheduleCount = value; }
        }
        /// <summary>
        /// Počet notifikací při spouštění
        /// </summary>
        public int NotificationStartCount
        {
            get { return notificationStartCount; }
            set { notificationStartCount = value; }
        }
        /// <summary>
        /// Počet notifikací při ukončování
        /// </summary>
        public int NotificationEndCount
        {
            get { return notificationEndCount; }
            set { notificationEndCount = value; }
        }
        /// <summary>
        /// Počet notifikací při předčasném zastavení
        /// </summary>
        public int NotificationStopCount
        {
            get { return notificationStopCount; }
            set { notificationStopCount = value; }
        }
        /// <summary>
        /// ID plánů. Po rozdělení multithreadovou metodou scénáře v listu jsou to vlastně jen indexy v tomto listu a není to tedy ID v databázi.
        /// </summary>
        public System.Collections.Generic.List<int> ScheduleIDs
        {
            get { return scheduleIDs; }
            set { scheduleIDs = value; }
        }
        /// <summary>
        /// ID notifikací při spouštění. Po rozdělení multithreadovou metodou scénáře v listu jsou to vlastně jen indexy v tomto listu a není to tedy ID v databázi.
        /// </summary>
        public System.Collections.Generic.List<int> NotificationStartIDs
        {
            get { return notificationStartIDs; }
            set { notificationStartIDs = value; }
        }
        /// <summary>
        /// ID notifikací při předčasném zastavení. Po rozdělení multithreadovou metodou scénáře v listu jsou to vlastně jen indexy v tomto listu a není to tedy ID v databázi.
        /// </summary>
        public System.Collections.Generic.List<int> NotificationStopIDs
        {
            get { return notificationStopIDs; }
            set { notificationStopIDs = value; }
        }
        /// <summary>
        /// ID notifikací při ukončování. Po rozdělení multithreadovou metodou scénáře v listu jsou to vlastně jen indexy v tomto listu a není to tedy ID v databázi.
        /// </summary>
        public System.Collections.Generic.List<int> NotificationEndIDs
        {
            get { return notificationEndIDs; }
            set { notificationEndIDs = value; }
        }
        #endregion
        #endregion
    }
    #endregion
}
