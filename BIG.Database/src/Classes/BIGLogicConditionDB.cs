/*
 * Maps one row of the BIGLOGIC_CONDITIONS table to an object and writes it back with insert,
 * update and delete. A row holds a condition's two operands, their kinds, an operator and a negate
 * flag. Saving compares the live fields with a snapshot kept in the previous_ fields and builds a
 * note of the changed columns. If nothing changed, the update is skipped, and after a save
 * finishes without an exception the snapshot is refreshed. The value in fi picks the path: -1
 * leads to an INSERT that stores the new identity in fi, and any other value is used as the row ID
 * for UPDATE and DELETE. OperatorAsRPN turns the operator into a text token and switches to date
 * tokens when either operand is a day keyword.
 */
using BIG.Static;
using Microsoft.SqlServer.Server;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// BIGLOGIC_CONDITIONS table mapping
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class BIGLogicConditionDB : BIGAbstractClassDB, IBIGLogicConditionDB
    {

        /// <summary>
        /// Written to the ID_BIGLOGIC column as integer text.
        /// </summary>
        private int idBigLogic;
        public int IDBigLogic
        {
            get { return idBigLogic; }
            set { idBigLogic = value; }
        }

        /// <summary>
        /// Stored in the Kind column as the enum's integer value.
        /// </summary>
        private Enum.BIGLogicConditionKind kind;
        public Enum.BIGLogicConditionKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        /// <summary>
        /// Starts as Unknown until set, and its integer value goes into Operand1_Kind.
        /// </summary>
        private Enum.BIGLogicOperandKind operand1Kind = Enum.BIGLogicOperandKind.Unknown;
        public Enum.BIGLogicOperandKind Operand1Kind
        {
            get { return operand1Kind; }
            set { operand1Kind = value; }
        }

        private string operand1 = "";
        public string Operand1
        {
            get { return operand1; }
            // Every assigned value passes through Conversion.DelphiValueToString, so the getter
            // may return something other than what was assigned.
            set { operand1 = Conversion.DelphiValueToString(value); }
        }

        private Enum.BIGLogicOperandKind operand2Kind = Enum.BIGLogicOperandKind.Unknown;
        public Enum.BIGLogicOperandKind Operand2Kind
        {
            get { return operand2Kind; }
            set { operand2Kind = value; }
        }

        private string operand2 = "";
        public string Operand2
        {
            get { return operand2; }
            // Same conversion as Operand1, and the field also starts as an empty string.
            set { operand2 = Conversion.DelphiValueToString(value); }
        }

        /// <summary>
        /// Defaults to Equal, so a condition with no operator set renders as "=" or "DATE=".
        /// </summary>
        private Enum.BIGLogicOperator logicOperator = Enum.BIGLogicOperator.Equal;
        public Enum.BIGLogicOperator Operator
        {
            get { return logicOperator; }
            set { logicOperator = value; }
        }

        private bool negate = false;
        public bool Negate {
            get { return negate; }
            // Saved through Conversion.GetBitFromBoolean into the Negate column.
            set { negate = value; }
        }


        //
        // Sufixo "previous" para tracing
        //

        private int previous_idBigLogic;
        /// <summary>
        /// GetSaveChangesTraceNotes compares the live fields against this snapshot. The operand and
        /// operator defaults match the live field defaults, so a fresh object shows no difference
        /// on those fields until something is assigned.
        /// </summary>
        private Enum.BIGLogicConditionKind previous_kind;
        private Enum.BIGLogicOperandKind previous_operand1Kind = Enum.BIGLogicOperandKind.Unknown;
        private string previous_operand1 = "";
        private Enum.BIGLogicOperandKind previous_operand2Kind = Enum.BIGLogicOperandKind.Unknown;
        private string previous_operand2 = "";
        private Enum.BIGLogicOperator previous_logicOperator = Enum.BIGLogicOperator.Equal;
        private bool previous_negate;
        #region CONSTRUCTORS
        /// <summary>
        /// Leaves connection and trace settings to the base class defaults.
        /// </summary>
        public BIGLogicConditionDB() {
        }

        public BIGLogicConditionDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive) {
        }

        public BIGLogicConditionDB(
            ref Shared.Classes.Logger BIGLogger,
            string DBConnectionString,
            bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive) {
        }

        #endregion

        /// <summary>
        /// Builds a new list of twelve keywords on each read and checks both operands for an exact,
        /// case-sensitive match. With Operand2 "TODAY" it returns true, but "today" or "TODAY "
        /// returns false.
        /// </summary>
        private bool ContainsDateOperator
        {
            get
            {
                List<string> lsValidOperands = new List<string>();
                lsValidOperands.Add("TODAY");
                lsValidOperands.Add("YESTERDAY");
                lsValidOperands.Add("BEFOREYESTERDAY");
                lsValidOperands.Add("TOMORROW");
                lsValidOperands.Add("AFTERTOMORROW");
                lsValidOperands.Add("MONDAY");
                lsValidOperands.Add("TUESDAY");
                lsValidOperands.Add("WEDNESDAY");
                lsValidOperands.Add("THURSDAY");
                lsValidOperands.Add("FRIDAY");
                lsValidOperands.Add("SATURDAY");
                lsValidOperands.Add("SUNDAY");
                return lsValidOperands.Contains(this.Operand1) || lsValidOperands.Contains(this.Operand2);
            }
        }//ContainsDateOperator

        /// <summary>
        /// Only Equal, Greater and Less have a date form. With Operand1 "MONDAY" and Operator
        /// Greater the result is "DATE&gt;", while the same operands with NotEqual still give "=
        /// NOT". Any operator not listed in the switch gives an empty string.
        /// </summary>
        public string OperatorAsRPN
        {
            get
            {
                string result = "";

                switch (logicOperator)
                {
                    case Enum.BIGLogicOperator.And:
                        result = "AND";
                        break;
                    case Enum.BIGLogicOperator.Equal:
                        if (ContainsDateOperator)
                        {
                            result = "DATE=";
                        } 
                        else
                        {
                            result = "=";
                        }
                        break;
                    case Enum.BIGLogicOperator.Greater:
                        if (ContainsDateOperator)
                        {
                            result = "DATE>";
                        }
                        else
                        {
                            result = ">";
                        }
                        break;
                    case Enum.BIGLogicOperator.Less:
                        if (ContainsDateOperator)
                        {
                            result = "DATE<";
                        }
                        else
                        {
                            result = "<";
                        }
                        break;
                    case Enum.BIGLogicOperator.Not:
                        result = "NOT";
                        break;
                    case Enum.BIGLogicOperator.NotEqual:
                        result = "= NOT";
                        break;
                    case Enum.BIGLogicOperator.Or:
                        result = "OR";
                        break;
                    case Enum.BIGLogicOperator.Absolute:
                        result = "ABS";
                        break;
                    case Enum.BIGLogicOperator.Timer:
                        result = "TIMER";
                        break;
                    case Enum.BIGLogicOperator.WaitTimer:
                        result = "WAITTIMER";
                        break;
                    case Enum.BIGLogicOperator.TimerPause:
                        result = "BREAK";
                        break;
                    case Enum.BIGLogicOperator.IntervalTimer:
                        result = "INTERVAL";
                        break;

                    case Enum.BIGLogicOperator.Add:
                        result = "+";
                        break;
                    case Enum.BIGLogicOperator.Div:
                        result = "-";
                        break;
                    case Enum.BIGLogicOperator.Divide:
                        result = "/";
                        break;
                    case Enum.BIGLogicOperator.Mult:
                        result = "*";
                        break;
                    case Enum.BIGLogicOperator.DateInPeriod:
                        result = "CALENDAR";
                        break;
                }//switch

                return result;
            }
        }


        /// <summary>
        /// Copies all eight tracked fields into the snapshot, so GetSaveChangesTraceNotes(false)
        /// returns an empty string until one of them changes again.
        /// </summary>
        public override void UpdatePreviousValues() {
            this.previous_idBigLogic = idBigLogic;
            this.previous_kind = kind;
            this.previous_operand1Kind = operand1Kind;
            this.previous_operand1 = operand1;
            this.previous_operand2Kind = operand2Kind;
            this.previous_operand2 = operand2;
            this.previous_logicOperator = logicOperator;
            this.previous_negate = negate;
        }//UpdatePreviousValues

        /// <summary>
        /// Lists only the changed columns, and the update path depends on this to decide whether to
        /// run at all.
        /// </summary>
        protected override string GetSaveChangesTraceNotes() {
            return this.GetSaveChangesTraceNotes(false);
        }//GetSaveChangesTraceNotes

        /// <summary>
        /// When bTraceAll is true, all eight columns are added whether or not they changed. If
        /// AddDifferenceToTraceNote throws, the error is logged with code 99 (when a logger exists)
        /// and the notes built so far are returned, so the result can be partial.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll) {
            string TraceNotes = "";

            try {
                if (bTraceAll || previous_idBigLogic != idBigLogic) {
                    AddDifferenceToTraceNote("ID_BIGLOGIC", previous_idBigLogic, idBigLogic, ref TraceNotes);
                }

                if (bTraceAll || previous_kind != kind) {
                    AddDifferenceToTraceNote("KIND", previous_kind, kind, ref TraceNotes);
                }

                if (bTraceAll || previous_operand1Kind != operand1Kind) {
                    AddDifferenceToTraceNote("OPERAND1_KIND", previous_operand1Kind, operand1Kind, ref TraceNotes);
                }

                if (bTraceAll || previous_operand1 != operand1) {
                    AddDifferenceToTraceNote("OPERAND1", previous_operand1, operand1, ref TraceNotes);
                }

                if (bTraceAll || previous_operand2Kind != operand2Kind) {
                    AddDifferenceToTraceNote("OPERAND2_KIND", previous_operand2Kind, operand2Kind, ref TraceNotes);
                }

                if (bTraceAll || previous_operand2 != operand2) {
                    AddDifferenceToTraceNote("OPERAND2", previous_operand2, operand2, ref TraceNotes);
                }

                if (bTraceAll || previous_logicOperator != logicOperator) {
                    AddDifferenceToTraceNote("OPERATOR", previous_logicOperator, logicOperator, ref TraceNotes);
                }

                if (bTraceAll || previous_negate != negate) {
                    AddDifferenceToTraceNote("NEGATE", previous_negate, negate, ref TraceNotes);
                }
            } catch (Exception e) {
                if (bigLogger != null) {
                    this.bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", e.Message);
                }
            }

            return TraceNotes;
        }//GetSaveChangesTraceNotes

        /// <summary>
        /// Sets the trace classification values and the table name that this class passes on to the
        /// base trace calls.
        /// </summary>
        protected override void SetTraceDetails() {
            this.traceArea = Enum.BlackBox.Area.Authorization;
            this.traceSection = Enum.BlackBox.Section.Automation_Logics;
            this.traceCategory = Enum.BlackBox.Category._Undefined;
            this.traceSubCategory = Enum.BlackBox.SubCategory._Undefined;
            this.fj = "BIGLOGIC_CONDITIONS";
        }//SetTraceDetails

        /// <summary>
        /// The two operands and the user name are sent as parameters, while the integer and enum
        /// columns are joined into the SQL text. Any exception gives false with ExceptionMessage
        /// set, and the connection is closed in finally either way.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage) {
            bool Result = false;
            System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection();
            ExceptionMessage = "";

            try {
                cnn.ConnectionString = connectionString;

                SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                cmd.Connection = cnn;
                cmd.CommandType = CommandType.Text;
                // A null operand is replaced with an empty string before binding, so a parameter
                // value is always provided.
                cmd.Parameters.AddWithValue("@Operand1", this.operand1 ?? "");
                cmd.Parameters.AddWithValue("@Operand2", this.operand2 ?? "");
                cmd.Parameters.AddWithValue("@UserName", Conversion.DelphiValueToString(CurrentUsernameEdit) ?? "");

                cnn.Open();

                // -1 marks an object whose row has not been stored yet.
                if (fi == -1) {
                    //INSERT
                    cmd.CommandText = "SET NOCOUNT ON; " +
                        "INSERT INTO BIGLOGIC_CONDITIONS " +
                        "([ID_BIGLOGIC],[Kind],[Operand1_Kind],[Operand1],[Operand2_Kind],[Operand2],[Operator],[Negate],[UserName],[TimeStamp])" +
                        "VALUES(" + this.idBigLogic.ToString() + ", " + ((int)this.kind).ToString() + ", " + ((int)this.operand1Kind).ToString() +
                        ",@Operand1" +
                        "," + ((int)this.operand2Kind).ToString() + ",@Operand2" +
                        "," + ((int)this.logicOperator).ToString() + "," + Conversion.GetBitFromBoolean(this.negate).ToString() + ",@UserName,GETDATE()) " +
                        "SELECT SCOPE_IDENTITY() AS ANAID;";

                    // The batch ends with SELECT SCOPE_IDENTITY(), so ExecuteScalar returns the
                    // new row's ID. Keeping it in fi makes the next SaveChanges run an UPDATE
                    // instead of inserting a second row.
                    fi = Convert.ToInt32(cmd.ExecuteScalar());

                    Result = true;

                    //Trace
                    if (this.traceActive) {
                        // Passes true so that every column is listed, because for a new row the
                        // snapshot does not describe stored values.
                        this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Create, cmd.CommandText, "New record ID = " + fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                    }
                    //Trace

                } else {
                    //UPDATE
                    string TraceNotes = this.GetSaveChangesTraceNotes();
                    // An empty note means no tracked field differs from the snapshot, so no UPDATE
                    // runs and the save is still reported as a success.
                    if (TraceNotes.Length > 0) {
                        cmd.CommandText = "UPDATE BIGLOGIC_CONDITIONS SET" +
                            " ID_BIGLOGIC=" + this.idBigLogic.ToString() + "," +
                            "[Kind]=" + ((int)this.kind).ToString() + "," +
                            "[Operand1_Kind]=" + ((int)this.operand1Kind).ToString() + "," +
                            "[Operand1]=@Operand1," +
                            "[Operand2_Kind]=" + ((int)this.operand2Kind).ToString() + "," +
                            "[Operand2]=@Operand2," +
                            "[Operator]=" + ((int)this.logicOperator).ToString() + "," +
                            "Negate=" + Conversion.GetBitFromBoolean(this.negate).ToString() + "," +
                            "USERNAME = @UserName," +
                            "[TIMESTAMP] = GETDATE()" +
                            " WHERE ID=" + this.fi.ToString() + ";";
                        // True only if some row has the ID in fi. If no such row exists, the
                        // result is false without any exception.
                        Result = cmd.ExecuteNonQuery() > 0;

                        //Trace
                        if (this.traceActive) {
                            this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Update, cmd.CommandText, TraceNotes);
                        }

                    } else {
                        Result = true;
                    }
                }

                // The snapshot is refreshed on both paths, including an UPDATE that matched no
                // row, so the next diff starts from the current values. An exception skips this
                // step, so a failed save keeps the old snapshot.
                UpdatePreviousValues();


            } catch (Exception e) {
                if (bigLogger != null)
                {
                    this.bigLogger.Log(99, this.GetType().Name, "SaveChanges", e.Message);
                }
                // Callers receive the message here, and the logger also receives it when one is
                // set.
                ExceptionMessage = e.Message;
                Result = false;

            } finally {
                // Runs after both success and failure, so an opened connection is closed even when
                // the SQL throws.
                if (cnn != null && cnn.State != ConnectionState.Closed) {
                    cnn.Close();
                }
            }

            return Result;
        }//SaveChanges

        /// <summary>
        /// Deletes the row whose ID is in fi without checking how many rows were affected, so
        /// deleting a missing row still returns true. Unlike SaveChanges, it reports errors only
        /// through the logger.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit) {
            bool Result = false;
            System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection();

            try {
                cnn.ConnectionString = connectionString;

                SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                cmd.Connection = cnn;
                cmd.CommandType = CommandType.Text;

                cnn.Open();

                cmd.CommandText = "DELETE FROM BIGLOGIC_CONDITIONS WHERE ID=" + fi.ToString() + ";";
                cmd.ExecuteNonQuery();


                //Trace
                if (traceActive) {
                    // Reads fi before it is reset, so the trace records the ID that was removed,
                    // together with all column values.
                    SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Delete, cmd.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // Resetting to -1 means a later SaveChanges on the same object inserts a new row
                // instead of updating the deleted one.
                fi = -1;
                Result = true;

            } catch (Exception e) {
                if (bigLogger != null)
                {
                    this.bigLogger.Log(99, this.GetType().Name, "Delete", e.Message);
                }
                Result = false;

            } finally {
                if (cnn != null && cnn.State != ConnectionState.Closed) {
                    cnn.Close();
                }
            }

            return Result;
        }//Delete
    }
}
