/*
 * Base for a licence that a subclass ties to its storage. It tracks the connection to that
 * storage, holds features registered under numeric IDs, reports a state for a given moment, and
 * raises Notify when a received notify operation runs. Connect and Disconnect pair up through the
 * boolean that Connect returns, which lets nested callers share one connection. The subclass sets
 * the activator and communicator through Initialize. The first successful connection of each
 * instance triggers first-connection processing in normal mode.
 */
using System;
using System.Collections.Generic;

namespace com.Melveto.Licencing
{
    

    public abstract class CLicence
    {
        #region Private Fields
        private Dictionary<uint, CFeature> zFeatures;
        /// <summary>
        /// Counts successful connections over the object's lifetime and is never reset, so only the
        /// first connection brings it to 1.
        /// </summary>
        private long ziConnectionCount;
        /// <summary>
        /// DateTime.MinValue until the first successful connection, then the UTC time of that
        /// connection.
        /// </summary>
        private DateTime zdatFirstConnectionDate;
        private bool zbConnected;
        private CAbstractActivator zPActivator;
        private CCommunicator zPCommunicator;
        /// <summary>
        /// Starts at its default, Normal; only in Normal mode does the first connection run
        /// DoProcessFirstConnection.
        /// </summary>
        private ExecutionMode zExecutionMode;
        readonly object zLocker = new object();
        #endregion

        #region Public Constructors
        public CLicence()
        {
            lock (zLocker)
            {
                zdatFirstConnectionDate = DateTime.MinValue;
                zFeatures = new Dictionary<uint, CFeature>();
                ziConnectionCount = 0;
            }
        }
        #endregion

        #region Public Methods
        public abstract string SerialCode { get; }
        public abstract string UniqueCode { get; }
        /// <summary>
        /// Must be called by the subclass before Communicator or Activator is read; until then both
        /// are null.
        /// </summary>
        protected void Initialize(CAbstractActivator PActivator, CCommunicator PCommunicator)
        {
            zPActivator = PActivator;
            zPCommunicator = PCommunicator;
        }

        protected CCommunicator Communicator
        {
            get { return zPCommunicator; }
        }

        protected CAbstractActivator Activator
        {
            get { return zPActivator; }
        }

        protected internal virtual void DoConfigureRequest(CRequest Request)
        {
        }
        protected internal virtual void DoConfigureResponse(CResponse Response)
        {
        }

        /// <summary>
        /// Adding a second feature with an existing ID throws ArgumentException.
        /// </summary>
        protected void AddFeature(CFeature Feature)
        {
            lock (zLocker)
            {
                zFeatures.Add(Feature.ID, Feature);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown ID; the generic form below also throws
        /// InvalidCastException when the feature is not a T.
        /// </summary>
        protected CFeature GetFeature(uint ID)
        {
            return zFeatures[ID];
        }

        protected T GetFeature<T>(uint ID) where T : CFeature
        {
            return (T)this.GetFeature(ID);
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Returns true only when this call opened the connection. If already connected, it returns
        /// false without calling DoConnect, and a failed DoConnect also returns false and leaves
        /// the state unchanged. Only the first successful connection of the instance records the
        /// date and, in Normal mode, runs DoProcessFirstConnection.
        /// </summary>
        public virtual bool Connect()
        {
            if (!zbConnected)
            {
                if (this.DoConnect())
                {
                    zbConnected = true;
                    ziConnectionCount++;
                    if (ziConnectionCount == 1)
                    {
                        zdatFirstConnectionDate = DateTime.UtcNow;
                        if (zExecutionMode == ExecutionMode.Normal)
                        {
                            DoProcessFirstConnection();
                        }
                    }
                    return true;
                }
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Always closes the connection, and throws when none is open.
        /// </summary>
        public void Disconnect()
        {
            Disconnect(true);
        }

        /// <summary>
        /// Pass in the value Connect returned. False does nothing, leaving an outer caller's
        /// connection open; true closes the connection and throws if it is already closed.
        /// </summary>
        public virtual void Disconnect(bool bConnected)
        {
            if(bConnected)
            {
                if (zbConnected)
                {
                    this.DoDisconnect();
                    zbConnected = false;
                }
                else
                    throw new CLicencingInvalidOperationException("Cannot Disconnect. Connection already Disconnected.");
            }
        }

        protected abstract bool DoConnect();
        protected abstract void DoDisconnect();

        /// <summary>
        /// Aliases share numeric values with the names they equal, so comparisons and switch cases
        /// treat them as one state, and ToString on such a value may return any of its names.
        /// </summary>
        public enum StateEnum
        {
            KeyNotPresent,
            Demo,
            Active,
            Grace,
            Expired,
            DemoExpired,
            Registered,
            RegistrationExpired,
            // Names the SafeNet licences (CCRSLicence) give to the same states.
            Disconnected = KeyNotPresent,
            Activated = Active,
            AfterActivationPeriod = Grace,
            AfterActivationGracePeriod = Expired,
            AfterDemoPeriod = DemoExpired,
            AfterRegistrationPeriod = RegistrationExpired,
            // Names the WCS hardware-key check (Melveto.Classes.SentinelHardwarekey) gives to the
            // states; no licence here reports UNKNOWN or INVALID.
            UNKNOWN,
            /// <summary>
            /// UNKNOWN counts on from AfterRegistrationPeriod (7), so it is 8 and INVALID is 9;
            /// neither equals any earlier state.
            /// </summary>
            INVALID,
            UNLICENSED = KeyNotPresent,
            ACTIVATED = Active,
            RESERVED = Registered,
            EXPIRED = Expired,
            // Names the PMS interface (com.Melveto.qualara.WCStoPMSInterface) gives to the states;
            // only FullEnabled is a working licence, and no licence here reports the last five.
            FullEnabled = Active,
            Evalutation = Demo,
            /// <summary>
            /// Set explicitly to 10 because counting on from Evalutation (Demo, 1) would give 2,
            /// the value of Active; OverflowFullEnablements through
            /// ErrorReadingLicenceConfiguration follow as 11 to 14.
            /// </summary>
            Partial = INVALID + 1,
            OverflowFullEnablements,
            Error,
            Beta,
            ErrorReadingLicenceConfiguration
        }

        public enum ExecutionMode
        {
            Normal,
            Programming
        }


        protected virtual void DoProcessFirstConnection()
        {
        }

        /// <summary>
        /// Subclasses compute the state at the given UTC moment; the overload below asks for the
        /// current time.
        /// </summary>
        public abstract StateEnum GetState(DateTime datUTCWhen);

        public StateEnum GetState()
        {
            return this.GetState(DateTime.UtcNow);
        }
        #endregion


        #region Events
        /// <summary>
        /// Internal so that a notify operation run from a response can raise the event through
        /// OnNotify.
        /// </summary>
        internal void DoNotify(CNotifyEventArgs e)
        {
            this.OnNotify(e);
        }

        protected virtual void OnNotify(CNotifyEventArgs e)
        {
            // With no subscribers, the notification is dropped.
            if(Notify!=null)
            {
                this.Notify(this, e);
            }
        }

        public event EventHandler<CNotifyEventArgs> Notify;
        #endregion
    }
}
