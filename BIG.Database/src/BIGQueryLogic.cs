/*
 * Turns the current reader row into a new BIGLogicDB. Text columns are copied as they are or
 * passed through Conversion.SQLToStr, flags go through GetBoolFromObjectValue, and integer codes
 * are converted and then cast to their enums. Dates use the Static.BIG.ITCultureInfo culture.
 * Three reference columns are normalised so that a null or empty value becomes a fixed number
 * instead of leaving the property unset. UpdatePreviousValues is called last.
 */
using System;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Static;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// The reader must be positioned on a row that contains every column read below, including
        /// the group columns; a missing name throws from the indexer.
        /// </summary>
        public BIGLogicDB LogicData(ref SqlDataReader Reader)
        {
            BIGLogicDB Logic = new BIGLogicDB(ref _bigLogger, _connectionString, traceActive);

            //We verify the DBNull using the Internal ID name in the SQL Query
            if (!DBNull.Value.Equals(Reader["ID"]))
            { Logic.ID = Convert.ToInt32(Reader["ID"]); }

            // Only some text columns pass through SQLToStr. LOGICFUNCTION, the command columns and
            // the reset columns use Convert.ToString alone, so whatever SQLToStr changes is not
            // applied to them.
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
            { Logic.Description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"])); }

            if (!DBNull.Value.Equals(Reader["LOGICFUNCTION"]))
            { Logic.LogicFunction = Convert.ToString(Reader["LOGICFUNCTION"]); }

            if (!DBNull.Value.Equals(Reader["TRUECOMMANDS"]))
            { Logic.TrueCommands = Convert.ToString(Reader["TRUECOMMANDS"]); }

            if (!DBNull.Value.Equals(Reader["FALSECOMMANDS"]))
            { Logic.FalseCommands = Convert.ToString(Reader["FALSECOMMANDS"]); }

            if (!DBNull.Value.Equals(Reader["ACTIVE"]))
            { Logic.Active = Conversion.GetBoolFromObjectValue(Reader["ACTIVE"].ToString()); }

            if (!DBNull.Value.Equals(Reader["UPDATED"]))
            { Logic.Updated = Conversion.GetBoolFromObjectValue(Reader["UPDATED"].ToString()); }

            if (!DBNull.Value.Equals(Reader["DELETED"]))
            { Logic.Deleted = Conversion.GetBoolFromObjectValue(Reader["DELETED"].ToString()); }

            // Each enum value goes through Convert.ToInt32 before the cast, so any numeric column
            // type is accepted. A number with no named member is not rejected and is stored as it
            // is.
            if (!DBNull.Value.Equals(Reader["NOTIFICATIONKIND"]))
            { Logic.NotificationKind = (Static.Enum.BIGLogicNotificationKind)Convert.ToInt32(Reader["NOTIFICATIONKIND"]); }

            if (!DBNull.Value.Equals(Reader["KIND"]))
            { Logic.Kind = (Static.Enum.BIGLogicKind)Convert.ToInt32(Reader["KIND"]); }

            if (!DBNull.Value.Equals(Reader["GROUPID"]))
            { Logic.GroupID = Convert.ToInt32(Reader["GROUPID"]); }

            if (!DBNull.Value.Equals(Reader["EVALUATION_MASKING_TIME"]))
            { Logic.EvaluationMaskingTime = Convert.ToInt32(Reader["EVALUATION_MASKING_TIME"]); }

            if (!DBNull.Value.Equals(Reader["GroupName"]))
            { Logic.GroupName = Conversion.SQLToStr(Convert.ToString(Reader["GroupName"])); }

            if (!DBNull.Value.Equals(Reader["GroupDescription"]))
            { Logic.GroupDescription = Conversion.SQLToStr(Convert.ToString(Reader["GroupDescription"])); }

            if (!DBNull.Value.Equals(Reader["LOG"]))
            { Logic.Log = Conversion.GetBoolFromObjectValue(Reader["LOG"].ToString()); }

            if (!DBNull.Value.Equals(Reader["NULLCASEVALUE"]))
            { Logic.NullCaseValue = (Static.Enum.BIGLogicNullValueCase)Convert.ToInt32(Reader["NULLCASEVALUE"]); }

            // ID_ENVIRONMENT and ID_TYPEALARM turn both DBNull and empty text into 0, so each
            // property is assigned on every path. For example, an empty string gives 0 rather than
            // a FormatException from Convert.ToInt32.
            if (!DBNull.Value.Equals(Reader["ID_ENVIRONMENT"]))
            {
                if (Convert.ToString(Reader["ID_ENVIRONMENT"]) == "")
                { Logic.IDEnvironment = 0; }
                else
                { Logic.IDEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"]); }
            }
            else
            { Logic.IDEnvironment = 0; }

            if (!DBNull.Value.Equals(Reader["ID_TYPEALARM"]))
            {
                if (Convert.ToString(Reader["ID_TYPEALARM"]) == "")
                { Logic.IDTypeAlarm = 0; }
                else
                { Logic.IDTypeAlarm = Convert.ToInt32(Reader["ID_TYPEALARM"]); }
            }
            else
            { Logic.IDTypeAlarm = 0; }

            if (!DBNull.Value.Equals(Reader["RESET_ADDRESS"]))
            { Logic.ResetAddress = Convert.ToString(Reader["RESET_ADDRESS"]); }

            if (!DBNull.Value.Equals(Reader["RESET_INSTANCEGUID"]))
            { Logic.ResetInstanceGuid = Convert.ToString(Reader["RESET_INSTANCEGUID"]); }

            if (!DBNull.Value.Equals(Reader["RESET_VALUE"]))
            { Logic.ResetValue = Convert.ToString(Reader["RESET_VALUE"]); }

            if (!DBNull.Value.Equals(Reader["RESET_COMMANDS"]))
            { Logic.ResetCommands = Convert.ToString(Reader["RESET_COMMANDS"]); }

            if (!DBNull.Value.Equals(Reader["VIEW_COMMANDS"]))
            { Logic.ViewCommands = Convert.ToString(Reader["VIEW_COMMANDS"]); }

            // IDActivationLogic uses -1 instead of 0 for a null or empty value, so code reading it
            // must test for -1 while the two reference fields above use 0.
            if (!DBNull.Value.Equals(Reader["IDActivationLogic"]))
            {
                if (Convert.ToString(Reader["IDActivationLogic"]) == "")
                { Logic.IDActivationLogic = -1; }
                else
                { Logic.IDActivationLogic = Convert.ToInt32(Reader["IDActivationLogic"]); }
            }
            else
            { Logic.IDActivationLogic = -1; }

            // The two negate flags are independent columns; a null in either leaves that flag at
            // the constructor's value.
            if (!DBNull.Value.Equals(Reader["NegateResultOR"]))
            { Logic.NegateResultOR = Conversion.GetBoolFromObjectValue(Reader["NegateResultOR"].ToString()); }

            if (!DBNull.Value.Equals(Reader["NegateResultAND"]))
            { Logic.NegateResultAND = Conversion.GetBoolFromObjectValue(Reader["NegateResultAND"].ToString()); }

            if (!DBNull.Value.Equals(Reader["ConditionOccurredSeconds"]))
            { Logic.ConditionOccurredSeconds = Convert.ToInt32(Reader["ConditionOccurredSeconds"]); }

            if (!DBNull.Value.Equals(Reader["OUTPUT_VARIABLE"]))
            { Logic.OutputVariable = Convert.ToString(Reader["OUTPUT_VARIABLE"]); }

            // The last evaluation result and its time are read like the configuration columns, so
            // when they are null both keep the constructor's values.
            if (!DBNull.Value.Equals(Reader["LAST_EVALUATION"]))
            { Logic.LastEvaluation = (Static.Enum.LogicEvaluationResul)Convert.ToInt32(Reader["LAST_EVALUATION"]); }

            if (!DBNull.Value.Equals(Reader["LAST_EVALUATION_DATETIME"]))
            { Logic.LastEvaluationDateTime = Convert.ToDateTime(Reader["LAST_EVALUATION_DATETIME"], Static.BIG.ITCultureInfo()); }

            // Called once every column, including the normalised ids, has been assigned, so what
            // it records matches the full row.
            Logic.UpdatePreviousValues();
            return Logic;
        }
    }
}
