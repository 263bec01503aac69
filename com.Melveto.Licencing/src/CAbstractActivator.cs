/*
 * Decides from a licence's current state whether it may be activated or extended, and leaves
 * subclasses to build activation and extension requests and to apply an activation code. The
 * communicator given at construction is kept for subclasses to build and read messages with. Both
 * checks call GetState() at the current UTC time, so their answers change as the licence's dates
 * pass.
 */
namespace com.Melveto.Licencing
{
    public abstract class CAbstractActivator
    {
        #region Private Fields
        private CCommunicator zPCommunicator;

        #endregion

        #region Public Constructors
        public CAbstractActivator(CCommunicator PCommunicator)
        {
            zPCommunicator = PCommunicator;
        }

        #endregion

        #region Public Abstract Methods
        public abstract byte[] CreateActivationRequest(CLicence Licence);

        public abstract void Activate(string sActivationCode, CLicence Licence);

        public abstract byte[] CreateExtensionRequest(CLicence Licence);

        #endregion

        #region Public Properties
        public CCommunicator Communicator
        {
            get { return zPCommunicator; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Returns true only for Registered, RegistrationExpired, Demo and DemoExpired. The alias
        /// names in StateEnum share values with these, so a state reported as RESERVED or
        /// AfterDemoPeriod is treated the same way. Any value not listed, such as UNKNOWN or
        /// Partial, falls through to the final false.
        /// </summary>
        public virtual bool IsActivable(CLicence Licence)
        {
            switch (Licence.GetState())
            {
                case CLicence.StateEnum.KeyNotPresent:
                    return false;

                case CLicence.StateEnum.Active:
                    return false;

                case CLicence.StateEnum.Registered:
                    return true;

                case CLicence.StateEnum.RegistrationExpired:
                    return true;

                case CLicence.StateEnum.Demo:
                    return true;

                case CLicence.StateEnum.Grace:
                    return false;

                case CLicence.StateEnum.Expired:
                    return false;

                case CLicence.StateEnum.DemoExpired:
                    return true;

            }
            return false;
        }
        /// <summary>
        /// Returns true only for Active, Grace and Expired. No state is in both this set and
        /// IsActivable's, so a licence is activable, extendable or neither, and KeyNotPresent is
        /// always neither.
        /// </summary>
        public virtual bool IsExtendable(CLicence Licence)
        {
            switch (Licence.GetState())
            {
                case CLicence.StateEnum.KeyNotPresent:
                    return false;

                case CLicence.StateEnum.Active:
                    return true;

                case CLicence.StateEnum.Registered:
                    return false;

                case CLicence.StateEnum.RegistrationExpired:
                    return false;

                case CLicence.StateEnum.Demo:
                    return false;

                case CLicence.StateEnum.Grace:
                    return true;

                case CLicence.StateEnum.Expired:
                    return true;

                case CLicence.StateEnum.DemoExpired:
                    return false;

            }
            return false;
        }
        #endregion
    }
}
