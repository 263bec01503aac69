/*
 * Holds one gateway operation as public fields: message text, send time, kind, target address and
 * value, IDs, parameters, and the result and error details. Instances compare by TimeToSend alone,
 * so sorting a list of them orders the operations from earliest to latest send time.
 */
using System;

namespace BIG.Gateways.Classes
{
    public class RequiredOperation : System.IComparable
    {
        public string Message=null;
        public DateTime TimeToSend=DateTime.MinValue;
        public long MessageID=-1;
        public BIG.Static.Enum.OperationKind OperationKind = Static.Enum.OperationKind.OperationKind_Undefined;
        public string InstanceGUID = null;
        public string Address = null;
        public string Value = null;
        public BIG.Static.Enum.OperationResult OperationResult = Static.Enum.OperationResult.OperationResult_Unknown;
        public int ErrorCode = -1;
        public string ErrorDescription = null;
        public string Parameters = null;
        public string SourceInstanceGUID = null;
        /// <summary>
        /// Any argument that is not a RequiredOperation throws ArgumentException. A direct call
        /// with null also throws, because null fails the type test.
        /// </summary>
        public int CompareTo(object objRO)
        {
            if (objRO is RequiredOperation)
            {
                RequiredOperation ro=(RequiredOperation) objRO;
                return this.TimeToSend.CompareTo(ro.TimeToSend);
            }
            else
               throw new ArgumentException("Object is not a RequiredOperation");

        }

        /// <summary>
        /// Replaces the null string initialisers with empty strings, so a new instance has no null
        /// string fields. Each non-string field gets the same value as its initialiser.
        /// </summary>
        public RequiredOperation()
        {
            try
            {
                Message = "";
                TimeToSend = DateTime.MinValue;
                MessageID = -1;
                OperationKind = Static.Enum.OperationKind.OperationKind_Undefined;
                InstanceGUID = "";
                Address = "";
                Value = "";
                OperationResult = Static.Enum.OperationResult.OperationResult_Unknown;
                ErrorCode = -1;
                ErrorDescription = "";
                Parameters = "";
                SourceInstanceGUID = "";


            }
            catch
            { }
        }
    }
}
