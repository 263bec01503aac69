/*
 * A plain data holder for one received gateway message. It carries an address/value pair with its
 * format, priority, update case and timestamp, plus the message ID, instance GUID and result and
 * error fields. Each public property reads and writes one private field with no checks or
 * conversion, so whatever a caller stores is returned unchanged.
 */
using System;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Exposed to COM with no generated class interface, so COM clients reach these members only
    /// through IDataReceivedMessage.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DataReceivedMessage : IDataReceivedMessage
    {
        #region Constructor
        /// <summary>
        /// The public parameterless constructor lets COM and other callers create an empty object.
        /// Nothing is set here, so strings start null, numbers zero, flags false and TimeStamp at
        /// DateTime.MinValue until a caller assigns them.
        /// </summary>
        public DataReceivedMessage() { }
        #endregion
        #region Private field
        private string mAddress;
        private string mValue;
        private string mInstanceGUID;
        private string mHiLevelDataFormat;
        private long mMessageID;
        private BIG.Static.Enum.Priority mPriority;
        private BIG.Static.Enum.UpdateCase mUpdateCase;
        private DateTime mTimeStamp;
        private bool mResult;
        private int mGatewayErrorCode;
        private string mGatewayErrorDescription;
        private bool mInternalError;
        #endregion
        #region Public Properties

        public bool Result
        {
            get { return mResult; }
	        set { mResult = value; }
        }
        public long MessageID
        {
            get { return mMessageID; }
	        set { mMessageID = value; }
        }
 
        public string InstanceGUID
        {
            get { return mInstanceGUID; }
	        set { mInstanceGUID = value; }
        }
        public bool InternalError
        {
            get { return mInternalError; }
	        set { mInternalError = value; }
        }
        public int GatewayErrorCode
        {
            get { return mGatewayErrorCode; }
            set { mGatewayErrorCode = value; }
        }
        public string GatewayErrorDescription
        {
            get { return mGatewayErrorDescription; }
            set { mGatewayErrorDescription = value; }
        }
        public string Address
        {
            get { return mAddress; }
            set { mAddress = value; }
        }
        public string Value
        {
            get { return mValue; }
            set { mValue = value; }
        }
        public string HiLevelDataFormat
        {
            get { return mHiLevelDataFormat; }
            set { mHiLevelDataFormat = value; }
        }
        public BIG.Static.Enum.Priority Priority
        {
            get { return mPriority; }
            set { mPriority = value; }
        }
        public BIG.Static.Enum.UpdateCase UpdateCase
        {
            get { return mUpdateCase; }
            set { mUpdateCase = value; }
        }
        /// <summary>
        /// The value is stored as given, so the writer's DateTimeKind is kept and no time zone
        /// conversion happens.
        /// </summary>
        public DateTime TimeStamp
        {
            get { return mTimeStamp; }
            set { mTimeStamp = value; }
        }
        #endregion
    }
}
