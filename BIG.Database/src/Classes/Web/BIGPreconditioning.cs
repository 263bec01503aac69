/*
 * Two settings objects for preconditioning, one describing its start and one its end, each filled
 * from a data row by a constructor that reads its own set of columns. The start object carries an
 * enable flag, minutes, mode, activation, scenario id, command text and an in-progress flag. The
 * end object has no minutes or in-progress flag. The two column sets use different names, so a
 * single row carrying both can feed both constructors.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGPreconditioning
    {
        private bool enable = false;
        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }

        private int minute;
        public int Minute
        {
            get { return minute; }
            set { minute = value; }
        }

        /// <summary>
        /// Used when the parameterless constructor runs or the column is null: no mode,
        /// negative-step activation and, below, scenario -1.
        /// </summary>
        private Static.Enum.PreConditioningMode mode = BIG.Static.Enum.PreConditioningMode.MODE_NONE;
        public Static.Enum.PreConditioningMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        private Static.Enum.PreConditioningActivation activation = BIG.Static.Enum.PreConditioningActivation.STEP_NEGATIVE;
        public Static.Enum.PreConditioningActivation Activation
        {
            get { return activation; }
            set { activation = value; }
        }

        /// <summary>
        /// Stays -1 when PRECONDITIONING_IDSCENARIO is null.
        /// </summary>
        private int idScenario = -1;
        public int IDScenario
        {
            get { return idScenario; }
            set { idScenario = value; }
        }
        private string command = "";
        public string Command
        {
            get { return command; }
            set { command = value; }
        }

        private bool inProgress;
        public bool InProgress
        {
            get { return inProgress; }
            set { inProgress = value; }
        }

        public BIGPreconditioning()
        {
        }

        /// <summary>
        /// Reads only the current row and skips each DBNull column. For example, a row with
        /// PRECONDITIONING_MINUTES 15 and a null PRECONDITIONING_IDSCENARIO gives Minute 15 and
        /// IDScenario -1.
        /// </summary>
        public BIGPreconditioning(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["PRECONDITIONING"]))
                enable = Static.Conversion.GetBoolFromObjectValue((Convert.ToString(Reader["PRECONDITIONING"])));
            if (!DBNull.Value.Equals(Reader["PRECONDITIONING_MINUTES"]))
                minute = Convert.ToInt32(Reader["PRECONDITIONING_MINUTES"]);
            // The stored integer is cast to the enum without a range check, so any number is
            // accepted even when no named member matches it; the same applies to activation below.
            if (!DBNull.Value.Equals(Reader["PRECONDITIONING_MODE"]))
                mode = (Static.Enum.PreConditioningMode)Convert.ToInt32(Reader["PRECONDITIONING_MODE"]);
            if (!DBNull.Value.Equals(Reader["PRECONDITIONING_ACTIVATION"]))
                activation = (Static.Enum.PreConditioningActivation)Convert.ToInt32(Reader["PRECONDITIONING_ACTIVATION"]);
            if (!DBNull.Value.Equals(Reader["PRECONDITIONING_IDSCENARIO"]))
                idScenario = Convert.ToInt32(Reader["PRECONDITIONING_IDSCENARIO"]);
            if (!DBNull.Value.Equals(Reader["PRECONDITIONING_COMMANDS"]))
                command = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PRECONDITIONING_COMMANDS"]));
            if (!DBNull.Value.Equals(Reader["PRECONDITIONING_IN_PROGRESS"]))
                inProgress = Static.Conversion.GetBoolFromObjectValue(Convert.ToString(Reader["PRECONDITIONING_IN_PROGRESS"]));
        }
    }

    public class BIGPreconditioningEnd
    {
        private bool enable = false;
        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }
        /// <summary>
        /// The end activation uses its own enum and defaults to Step_Positive, not the negative
        /// step used for the start.
        /// </summary>
        private Static.Enum.PreConditioningEndActivation activation = BIG.Static.Enum.PreConditioningEndActivation.Step_Positive;
        public Static.Enum.PreConditioningEndActivation Activation
        {
            get { return activation; }
            set { activation = value; }
        }
        private Static.Enum.PreConditioningMode mode = BIG.Static.Enum.PreConditioningMode.MODE_NONE;
        public Static.Enum.PreConditioningMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }
        private int idScenario = -1;
        public int IDScenario
        {
            get { return idScenario; }
            set { idScenario = value; }
        }
        private string command = "";
        public string Command
        {
            get { return command; }
            set { command = value; }
        }

        public BIGPreconditioningEnd()
        {
        }

        /// <summary>
        /// Reads only the PRECONDITIONING_END_ columns of the current row. Null columns keep the
        /// defaults above: disabled, MODE_NONE, Step_Positive, scenario -1 and an empty command.
        /// Mode shares its enum with the start settings.
        /// </summary>
        public BIGPreconditioningEnd(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["PRECONDITIONING_END"]))
                enable = Static.Conversion.GetBoolFromObjectValue((Convert.ToString(Reader["PRECONDITIONING_END"])));
            if (!DBNull.Value.Equals(Reader["PRECONDITIONING_END_MODE"]))
                mode = (Static.Enum.PreConditioningMode)Convert.ToInt32(Reader["PRECONDITIONING_END_MODE"]);
            if (!DBNull.Value.Equals(Reader["PRECONDITIONING_END_ACTIVATION"]))
                activation = (Static.Enum.PreConditioningEndActivation)Convert.ToInt32(Reader["PRECONDITIONING_END_ACTIVATION"]);
            if (!DBNull.Value.Equals(Reader["PRECONDITIONING_END_IDSCENARIO"]))
                idScenario = Convert.ToInt32(Reader["PRECONDITIONING_END_IDSCENARIO"]);
            if (!DBNull.Value.Equals(Reader["PRECONDITIONING_END_COMMANDS"]))
                command = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PRECONDITIONING_END_COMMANDS"]));
        }
    }
}
