/*
 * Holds one condition of a logic rule, read from a data-reader row and tied to its parent rule
 * through the ID_BIGLogic column. It pairs two operands, each with its own kind, under an
 * operator, and carries a negate flag. Enum columns are cast from integers without validation, so
 * an unknown code survives as an unnamed enum value. A DBNull column leaves its field at the
 * initializer.
 */
using System;
using System.Data.SqlClient;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Database.Classes.Web
{
    public class BIGLogicCondition
    {
        private int id;
        private int idBigLogic;
        private BIGLogicConditionKind kind;
        private BIGLogicOperandKind operand1Kind;
        private string operand1             = "";
        private BIGLogicOperandKind operand2Kind;
        private string operand2             = "";
        /// <summary>
        /// A null Operator column, or the parameterless constructor, leaves the operator at
        /// Different.
        /// </summary>
        private BIGLogicOperator operatorGeneric = BIGLogicOperator.Different;
        private bool negate;

        public int ID { get { return id; } }
        public int IDBigLogic { get { return idBigLogic; } }
        public BIGLogicConditionKind Kind { get { return kind; } }
        public BIGLogicOperandKind Operand1Kind { get { return operand1Kind; } }
        public string Operand1 { get { return operand1; } }
        public BIGLogicOperandKind Operand2Kind { get { return operand2Kind; } }
        public string Operand2 { get { return operand2; } }
        public BIGLogicOperator Operator { get { return operatorGeneric; } }
        public bool Negate { get { return negate; } }

        public BIGLogicCondition()
        {
        }

        /// <summary>
        /// Works on the reader's current row only. A column missing from the result set makes the
        /// indexer throw before the null check.
        /// </summary>
        public BIGLogicCondition(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id                                          = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["ID_BIGLogic"]))
                idBigLogic                                  = Convert.ToInt32(Reader["ID_BIGLogic"]);

            if (!DBNull.Value.Equals(Reader["Kind"]))
                kind                                        = (BIGLogicConditionKind)Convert.ToInt32(Reader["Kind"]);

            if (!DBNull.Value.Equals(Reader["Operand1_Kind"]))
                operand1Kind                                = (BIGLogicOperandKind)Convert.ToInt32(Reader["Operand1_Kind"]);

            // Operands are kept as text after SQLToStr; the matching kind field records how to
            // read each one.
            if (!DBNull.Value.Equals(Reader["Operand1"]))
                operand1                                    = Conversion.SQLToStr(Convert.ToString(Reader["Operand1"]));

            if (!DBNull.Value.Equals(Reader["Operand2_Kind"]))
                operand2Kind                                = (BIGLogicOperandKind)Convert.ToInt32(Reader["Operand2_Kind"]);

            if (!DBNull.Value.Equals(Reader["Operand2"]))
                operand2                                    = Conversion.SQLToStr(Convert.ToString(Reader["Operand2"]));

            if (!DBNull.Value.Equals(Reader["Operator"]))
                operatorGeneric                             = (BIGLogicOperator)Convert.ToInt32(Reader["Operator"]);

            // The flag reaches GetBoolFromObjectValue as text, for example "True" when the column
            // is a bit.
            if (!DBNull.Value.Equals(Reader["Negate"]))
                negate                                      = Conversion.GetBoolFromObjectValue(Reader["Negate"].ToString());
        }

    }
}
