namespace BIG.Database.Classes.Web
{
    using BIG.Static;
    using System;
    using System.Data.SqlClient;

    /// <summary>
    /// Classe di comodo per la visualizzazione degli allarmi logici
    /// </summary>
    public class BIGLogicAlarm
    {
        /// <summary>
        /// Every field below keeps its initial value when its column is DBNull, so a NULL column
        /// and a missing value look the same to callers.
        /// </summary>
        private int id = 0;

        /// <summary>
        /// Identificativo dell'allarme
        /// </summary>
        public int ID
        {
            get { return id; }
        }

        private string name = "";

        /// <summary>
        /// Descrizione dell'allarme
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        private int idGroup = 0;

        private string groupName = "";

        /// <summary>
        /// Descrizione del Gruppo
        /// </summary>
        public string GroupName
        {
            get { return groupName; }
        }

        private bool active = false;

        /// <summary>
        /// Allarme attivo
        /// </summary>
        public bool Active
        {
            get { return active; }
        }

        private bool log = false;

        /// <summary>
        /// Allarme registrato nel registro degli eventi
        /// </summary>
        public bool Log
        {
            get { return log; }
        }

        private int idTypeAlarm = 0;

        public int IDTypeAlarm
        {
            get { return idTypeAlarm; }
        }

        /// <summary>
        /// Identificativo del gruppo dell'allarme
        /// </summary>
        public int IDGroup
        {
            get { return idGroup; }
        }

        private string alarmTypeName = "";

        /// <summary>
        /// Nome dell'allarme
        /// </summary>
        public string NameTypeAlarm
        {
            get { return alarmTypeName; }
        }

        /// <summary>
        /// Starts at 1, so an alarm built without a reader, or with a NULL NotificationKind,
        /// reports kind 1.
        /// </summary>
        private int notificationKind = 1;

        /// <summary>
        /// Tipo di notifica già inviata 1-> vero falso 2-> unidirezionale
        /// </summary>
        public int NotificationKind
        {
            get { return notificationKind; }
        }

        /// <summary>
        /// The reader constructor never fills this; it stays empty until a caller uses the setter.
        /// NotificationTrueCount is read from the row on its own, so the two can disagree.
        /// </summary>
        private string notificationTrueIDs = "";

        /// <summary>
        /// Stringa contnente i codici riguardante le notify da inviare quando lo stato diventa true
        /// </summary>
        public string NotificationTrueIDs
        {
            get { return notificationTrueIDs; }
            set { notificationTrueIDs = value; }
        }
        /// <summary>
        /// Like NotificationTrueIDs, this is set only through the setter, separately from
        /// NotificationFalseCount.
        /// </summary>
        private string notificationFalseIDs = "";

        /// <summary>
        /// Stringa contenente i codici identificativi delle notify quando lo stato diventa false
        /// </summary>
        public string NotificationFalseIDs
        {
            get { return notificationFalseIDs; }
            set { notificationFalseIDs = value; }
        }

        private int notificationTrueCount = 0;

        /// <summary>
        /// Numero di notify associate stato dell'allarme diventa true
        /// </summary>
        public int NotificationTrueCount
        {
            get { return notificationTrueCount; }
        }

        private int notificationFalseCount = 0;

        /// <summary>
        /// Numero di notify associate stato dell'allarme diventa false
        /// </summary>
        public int NotificationFalseCount
        {
            get { return notificationFalseCount; }
        }

        private string commandFalse = "";
        /// <summary>
        /// Stringa del comando quando l'allarme diventa falso
        /// </summary>
        public string CommandFalse
        {
            get { return commandFalse; }
        }
        private string commandTrue = "";
        /// <summary>
        /// Stringa del comando quando l'allarme diventa vero
        /// </summary>
        public string CommandTrue
        {
            get { return commandTrue; }
        }
        private string resetCommand = "";
        /// <summary>
        /// Stringa del comando quando viene resettato un allarme
        /// </summary>
        public string CommandReset
        {
            get { return resetCommand; }
        }
        private string viewCommand = "";
        /// <summary>
        /// Stringa del comando quando viene visionato un allarme
        /// </summary>
        public string CommandView
        {
            get { return viewCommand; }
        }

        private int scenarioTrueCount = 0;

        /// <summary>
        /// Numero di scenarios associati 
        /// </summary>
        public int ScenarioTrueCount
        {
            get { return scenarioTrueCount; }
        }

        /// <summary>
        /// The reader constructor leaves this empty; only ScenarioTrueCount comes from the row.
        /// </summary>
        private string scenarioTrueIDs = "";

        /// <summary>
        /// IDs Scenarios to be fired when an alarm is verified
        /// </summary>
        public string ScenarioTrueIDs
        {
            get { return scenarioTrueIDs; }
            set { scenarioTrueIDs = value; }
        }

        private int scenarioFalseCount = 0;

        /// <summary>
        /// Numero di scenarios associati
        /// </summary>
        public int ScenarioFalseCount
        {
            get { return scenarioFalseCount; }
        }

        /// <summary>
        /// Only ScenarioFalseCount comes from the row; these IDs are filled later through the
        /// setter.
        /// </summary>
        private string scenarioFalseIDs = "";

        /// <summary>
        /// IDs Scenarios to be fired when an alarm is released
        /// </summary>
        public string ScenarioFalseIDs
        {
            get { return scenarioFalseIDs; }
            set { scenarioFalseIDs = value; }
        }

        /// <summary>
        /// Leaves every member at its default, including NotificationKind at 1.
        /// </summary>
        public BIGLogicAlarm()
        { }

        /// <summary>
        /// Reads one already positioned row. Every named column must exist in the result set, or
        /// the indexer throws IndexOutOfRangeException even if the value would be NULL.
        /// </summary>
        public BIGLogicAlarm(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["Name"]))
                name = Conversion.SQLToStr(Convert.ToString(Reader["Name"]));

            if (!DBNull.Value.Equals(Reader["GroupId"]))
                idGroup = Convert.ToInt32(Reader["GroupId"]);

            if (!DBNull.Value.Equals(Reader["GroupName"]))
                groupName = Conversion.SQLToStr(Convert.ToString(Reader["GroupName"]));

            // The value goes through its string form, so the column may be bit, integer or text,
            // as long as GetBoolFromObjectValue accepts it.
            if (!DBNull.Value.Equals(Reader["Active"]))
                active = Conversion.GetBoolFromObjectValue(Reader["Active"].ToString());

            if (!DBNull.Value.Equals(Reader["Log"]))
                log = Conversion.GetBoolFromObjectValue(Reader["Log"].ToString());

            if (!DBNull.Value.Equals(Reader["IDTypeAlarm"]))
                idTypeAlarm = Convert.ToInt32(Reader["IDTypeAlarm"]);

            if (!DBNull.Value.Equals(Reader["NameTypeAlarm"]))
                alarmTypeName = Conversion.SQLToStr(Convert.ToString(Reader["NameTypeAlarm"]));

            if (!DBNull.Value.Equals(Reader["NotificationKind"]))
                notificationKind = Convert.ToInt32(Reader["NotificationKind"]);

            if (!DBNull.Value.Equals(Reader["NotificationTrueCount"]))
                notificationTrueCount = Convert.ToInt32(Reader["NotificationTrueCount"]);

            if (!DBNull.Value.Equals(Reader["NotificationFalseCount"]))
                notificationFalseCount = Convert.ToInt32(Reader["NotificationFalseCount"]);

            // Columns are plural (TrueCommands) while fields are singular. Keep these names in
            // step with the query's aliases.
            if (!DBNull.Value.Equals(Reader["TrueCommands"]))
                commandTrue = Conversion.SQLToStr(Convert.ToString(Reader["TrueCommands"]));

            if (!DBNull.Value.Equals(Reader["FalseCommands"]))
                commandFalse = Conversion.SQLToStr(Convert.ToString(Reader["FalseCommands"]));

            if (!DBNull.Value.Equals(Reader["ViewCommands"]))
                viewCommand = Conversion.SQLToStr(Convert.ToString(Reader["ViewCommands"]));

            if (!DBNull.Value.Equals(Reader["ResetCommands"]))
                resetCommand = Conversion.SQLToStr(Convert.ToString(Reader["ResetCommands"]));

            if (!DBNull.Value.Equals(Reader["ScenarioTrueCount"]))
                scenarioTrueCount = Convert.ToInt32(Reader["ScenarioTrueCount"]);

            if (!DBNull.Value.Equals(Reader["ScenarioFalseCount"]))
                scenarioFalseCount = Convert.ToInt32(Reader["ScenarioFalseCount"]);
        }
    }
}
