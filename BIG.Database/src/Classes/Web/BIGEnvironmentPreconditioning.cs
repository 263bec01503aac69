/*
 * Holds the preconditioning settings of one environment, read from a SqlDataReader row. There are
 * two parallel groups of settings. The start group has an enable flag, anticipation minutes, mode,
 * scenario ID and commands. The end group has an enable flag, activation, mode, scenario ID and
 * commands. All properties are read-only, so the reader constructor is the only place values are
 * set; the parameterless constructor leaves every field at its initializer.
 */
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGEnvironmentPreconditioning
    {
        int idEnvironment;
        /// <summary>
        /// The room number text is copied with Convert.ToString only, unlike the other text
        /// columns, which also go through Conversion.SQLToStr.
        /// </summary>
        string nRoom = "";
        string environmentDescription = "";
        /// <summary>
        /// Flags come from Conversion.GetBoolFromObjectValue applied to the column's string form; a
        /// NULL column leaves them false.
        /// </summary>
        bool enable;
        /// <summary>
        /// Exposed as AnticipationMinute; stays 0 when PRECONDITIONING_MINUTES is NULL.
        /// </summary>
        int minute;
        /// <summary>
        /// Both modes default to PreConditioningMode.Run, and endActivation defaults to Scenario,
        /// when their columns are NULL.
        /// </summary>
        PreConditioningMode mode = PreConditioningMode.Run;
        /// <summary>
        /// Both scenario IDs stay 0 when their columns are NULL.
        /// </summary>
        int idScenario;
        string command = "";
        bool enablePreconditioningEnd;
        PreConditioningEndActivation endActivation = PreConditioningEndActivation.Scenario;
        PreConditioningMode modeEndPreconditioning = PreConditioningMode.Run;
        int idScenarioEnd;
        string commandEnd = "";

        public int ID
        {
            get
            {
                return idEnvironment;
            }
        }

        public string EnvironmentDescription
        {
            get
            {
                return environmentDescription;
            }
        }

        public string NRoom
        {
            get
            {
                return nRoom;
            }

        }

        public bool EnablePreconditioning
        {
            get
            {
                return enable;
            }
        }

        public int AnticipationMinute
        {
            get
            {
                return minute;
            }
        }
        public PreConditioningMode Mode
        {
            get
            {
                return mode;
            }
        }

        public int IDScenario
        {
            get
            {
                return idScenario;
            }
        }

        public string Command
        {
            get
            {
                return command;
            }
        }

        public bool EnablePreconditioningEnd
        {
            get
            {
                return enablePreconditioningEnd;
            }
        }

        public PreConditioningEndActivation EndActivation
        {
            get
            {
                return endActivation;
            }
        }

        public PreConditioningMode ModeEndPreconditioning
        {
            get
            {
                return modeEndPreconditioning;
            }
        }

        public int IDScenarioEnd
        {
            get
            {
                return idScenarioEnd;
            }
        }

        public string CommandEnd
        {
            get
            {
                return commandEnd;
            }
        }

        public BIGEnvironmentPreconditioning()
        {
        }

        /// <summary>
        /// Reads thirteen columns. Each one must be present in the result set even when its value
        /// is NULL, because the indexer throws on an unknown name. The reader must already be on a
        /// row.
        /// </summary>
        public BIGEnvironmentPreconditioning(ref SqlDataReader Reader)
        {
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                idEnvironment = Convert.ToInt32(Reader["ID"]);

            if (!System.DBNull.Value.Equals(Reader["N_ROOM"]))
                nRoom = Convert.ToString(Reader["N_ROOM"]);

            if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"]))
                environmentDescription = Conversion.SQLToStr(Reader["DESCRIPTION_ENVIRONMENT"].ToString());

            if (!System.DBNull.Value.Equals(Reader["PRECONDITIONING"]))
                enable = Conversion.GetBoolFromObjectValue(Reader["PRECONDITIONING"].ToString());

            if (!System.DBNull.Value.Equals(Reader["PRECONDITIONING_MINUTES"]))
                minute = Convert.ToInt32(Reader["PRECONDITIONING_MINUTES"]);

            if (!System.DBNull.Value.Equals(Reader["PRECONDITIONING_MODE"]))
                mode = (PreConditioningMode)Convert.ToInt32(Reader["PRECONDITIONING_MODE"]);

            if (!System.DBNull.Value.Equals(Reader["PRECONDITIONING_IDSCENARIO"]))
                idScenario = Convert.ToInt32(Reader["PRECONDITIONING_IDSCENARIO"]);

            if (!System.DBNull.Value.Equals(Reader["PRECONDITIONING_COMMANDS"]))
                command = Conversion.SQLToStr(Reader["PRECONDITIONING_COMMANDS"].ToString());

            // The end group is read independently of the start flag, so end settings are loaded
            // even when PRECONDITIONING is false.
            if (!System.DBNull.Value.Equals(Reader["PRECONDITIONING_END"]))
                enablePreconditioningEnd = Conversion.GetBoolFromObjectValue(Reader["PRECONDITIONING_END"].ToString());

            // Enum columns are cast straight from Convert.ToInt32, so an undefined number in
            // PRECONDITIONING_END_ACTIVATION or in either mode column becomes an undefined enum
            // value.
            if (!System.DBNull.Value.Equals(Reader["PRECONDITIONING_END_ACTIVATION"]))
                endActivation = (PreConditioningEndActivation)Convert.ToInt32(Reader["PRECONDITIONING_END_ACTIVATION"]);

            if (!System.DBNull.Value.Equals(Reader["PRECONDITIONING_END_MODE"]))
                modeEndPreconditioning = (PreConditioningMode)Convert.ToInt32(Reader["PRECONDITIONING_END_MODE"]);

            if (!System.DBNull.Value.Equals(Reader["PRECONDITIONING_END_IDSCENARIO"]))
                idScenarioEnd = Convert.ToInt32(Reader["PRECONDITIONING_END_IDSCENARIO"]);

            if (!System.DBNull.Value.Equals(Reader["PRECONDITIONING_END_COMMANDS"]))
                commandEnd = Conversion.SQLToStr(Reader["PRECONDITIONING_END_COMMANDS"].ToString());
        }
    }
}
