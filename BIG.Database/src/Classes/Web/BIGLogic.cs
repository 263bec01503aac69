/*
 * Holds one logic rule read from a data-reader row, including its group, its flags, its
 * notification and scenario settings, its command texts and its alarm type. The reader constructor
 * fills every field except the four ID-list strings. Those have public setters and are assigned by
 * the caller later, while the matching counts do come from the row. Text columns pass through
 * Conversion.SQLToStr and flag columns through Conversion.GetBoolFromObjectValue before being
 * stored. A DBNull column leaves its field at the initializer.
 */
using System;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Database.Classes.Web
{
    public class BIGLogic
    {
        private int id;
        private int idGroup;
        private string name                 = "";
        private string groupName            = "";
        private bool active;
        private bool log;
        /// <summary>
        /// Defaults to 1 rather than 0, so both a row with a null NotificationKind and a
        /// parameterless instance report 1.
        /// </summary>
        private int notificationKind        = 1;
        /// <summary>
        /// Not read from the reader; it stays empty until set through NotificationTrueIDs,
        /// independently of NotificationTrueCount, which comes from the row.
        /// </summary>
        private string notificationTrueIDs  = "";
        private string notificationFalseIDs = "";
        private int notificationTrueCount;
        private int notificationFalseCount;
        private string commandFalse         = "";
        private string commandTrue          = "";
        private string resetCommand         = "";
        private string viewCommand          = "";
        /// <summary>
        /// Like the notification lists, both scenario ID strings are filled only through their
        /// setters, never from the row.
        /// </summary>
        private string scenarioTrueIDs      = "";
        private string scenarioFalseIDs     = "";
        private int scenarioTrueCount;
        private int scenarioFalseCount;
        /// <summary>
        /// Also defaults to 1 for a null LogicKind column and for the parameterless constructor.
        /// </summary>
        private int logicKind               = 1;
        private int idTypeAlarm;
        private string nameTypeAlarm        = "";
        private int idActivationLogic;

        public int      ID                                  { get { return id; } }
        public string   Name                                { get { return name; } }
        public string   GroupName                           { get { return groupName; } }
        public bool     Active                              { get { return active; } }
        public bool     Log                                 { get { return log; } }
        public int      IDGroup                             { get { return idGroup; } }
        public int      NotificationKind                    { get { return notificationKind; } }
        public string   NotificationTrueIDs                 { get { return notificationTrueIDs; } set { notificationTrueIDs = value; } }
        public string   NotificationFalseIDs                { get { return notificationFalseIDs; } set { notificationFalseIDs = value; } }
        public int      NotificationTrueCount               { get { return notificationTrueCount; } }
        public int      NotificationFalseCount              { get { return notificationFalseCount; } }
        public string   CommandFalse                        { get { return commandFalse; } }
        public string   CommandTrue                         { get { return commandTrue; } }
        public string   CommandReset                        { get { return resetCommand; } }
        public string   CommandView                         { get { return viewCommand; } }
        public int      ScenarioTrueCount                   { get { return scenarioTrueCount; } }
        public string   ScenarioTrueIDs                     { get { return scenarioTrueIDs; } set { scenarioTrueIDs = value; } }
        public int      ScenarioFalseCount                  { get { return scenarioFalseCount; } }
        public string   ScenarioFalseIDs                    { get { return scenarioFalseIDs; } set { scenarioFalseIDs = value; } }
        public int      LogicKind                           { get { return logicKind; } }
        public int      IDTypeAlarm                         { get { return idTypeAlarm; } }
        public string   NameTypeAlarm                       { get { return nameTypeAlarm; } }
        public int      IDActivationLogic                   { get { return idActivationLogic; } }

        /// <summary>
        /// Leaves every field at its initializer: empty strings, zero counts and IDs, both flags
        /// false, and NotificationKind and LogicKind at 1.
        /// </summary>
        public BIGLogic()
        {
        }

        /// <summary>
        /// Reads the current row only, so Read must already have returned true. Every column used
        /// below must be in the result set, because the indexer throws for a missing name before
        /// any null check can run.
        /// </summary>
        public BIGLogic(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id                                          = Convert.ToInt32(Reader["ID"]);

            // Convert.ToString runs first, so Conversion.SQLToStr receives a string whatever SQL
            // type the column has.
            if (!DBNull.Value.Equals(Reader["Name"]))
                name                                        = Conversion.SQLToStr(Convert.ToString(Reader["Name"]));

            if (!DBNull.Value.Equals(Reader["GroupId"]))
                idGroup                                     = Convert.ToInt32(Reader["GroupId"]);

            if (!DBNull.Value.Equals(Reader["GroupName"]))
                groupName                                   = Conversion.SQLToStr(Convert.ToString(Reader["GroupName"]));

            // The flag is passed on in its string form, so the conversion sees text such as "True"
            // for a bit column or "1" for an integer column.
            if (!DBNull.Value.Equals(Reader["Active"]))
                active                                      = Conversion.GetBoolFromObjectValue(Reader["Active"].ToString());

            if (!DBNull.Value.Equals(Reader["Log"]))
                log                                         = Conversion.GetBoolFromObjectValue(Reader["Log"].ToString());

            // A null column keeps the field's default of 1.
            if (!DBNull.Value.Equals(Reader["NotificationKind"]))
                notificationKind                            = Convert.ToInt32(Reader["NotificationKind"]);

            if (!DBNull.Value.Equals(Reader["NotificationTrueCount"]))
                notificationTrueCount                       = Convert.ToInt32(Reader["NotificationTrueCount"]);

            if (!DBNull.Value.Equals(Reader["NotificationFalseCount"]))
                notificationFalseCount                      = Convert.ToInt32(Reader["NotificationFalseCount"]);

            // The command texts are stored as SQLToStr returns them; their content is not parsed
            // here.
            if (!DBNull.Value.Equals(Reader["TrueCommands"]))
                commandTrue                                 = Conversion.SQLToStr(Convert.ToString(Reader["TrueCommands"]));

            if (!DBNull.Value.Equals(Reader["FalseCommands"]))
                commandFalse                                = Conversion.SQLToStr(Convert.ToString(Reader["FalseCommands"]));

            if (!DBNull.Value.Equals(Reader["ViewCommands"]))
                viewCommand                                 = Conversion.SQLToStr(Convert.ToString(Reader["ViewCommands"]));

            if (!DBNull.Value.Equals(Reader["ResetCommands"]))
                resetCommand                                = Conversion.SQLToStr(Convert.ToString(Reader["ResetCommands"]));

            if (!DBNull.Value.Equals(Reader["ScenarioTrueCount"]))
                scenarioTrueCount                           = Convert.ToInt32(Reader["ScenarioTrueCount"]);

            if (!DBNull.Value.Equals(Reader["ScenarioFalseCount"]))
                scenarioFalseCount                          = Convert.ToInt32(Reader["ScenarioFalseCount"]);

            // Follows the same rule as NotificationKind: a null column keeps the default of 1.
            if (!DBNull.Value.Equals(Reader["LogicKind"]))
                logicKind                                   = Convert.ToInt32(Reader["LogicKind"]);

            if (!DBNull.Value.Equals(Reader["IDTypeAlarm"]))
                idTypeAlarm                                 = Convert.ToInt32(Reader["IDTypeAlarm"]);

            if (!DBNull.Value.Equals(Reader["NameTypeAlarm"]))
                nameTypeAlarm                               = Conversion.SQLToStr(Convert.ToString(Reader["NameTypeAlarm"]));

            if (!DBNull.Value.Equals(Reader["IDActivationLogic"]))
                idActivationLogic                           = Convert.ToInt32(Reader["IDActivationLogic"]);
        }
    }
}
