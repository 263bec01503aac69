/*
 * Feature with a typed value kept in the licence storage. Subclasses read and write the value, and
 * the public get and set wrap each call in a licence connection. DefaultValue holds a separate
 * value, which is default(T) until it is set.
 */
namespace com.Melveto.Licencing
{
    public abstract class CValueFeature<T> : CFeature
    {
        #region Private Fields
        T zDefaultValue;
        #endregion

        #region Public Constructors
        public CValueFeature(uint ID, string sName, CLicence PLicence)
            : base(ID, sName, PLicence)
        {
            zDefaultValue = default(T);
        }


        #endregion

        #region Public Properties
        public T DefaultValue
        {
            get { return zDefaultValue; }
            set { zDefaultValue = value; }
        }
        #endregion

        #region Protected Abstract Methods
        protected abstract T DoGetKeyValue();
        protected abstract void DoSetKeyValue(T Value);
        #endregion

        #region Public methods
        /// <summary>
        /// Connects only if no connection is open and closes only a connection it opened itself, so
        /// this works both inside and outside an outer Connect/Disconnect pair.
        /// </summary>
        public T GetKeyValue()
        {
            bool zbConnected = Licence.Connect();
            T Value = DoGetKeyValue();
            Licence.Disconnect(zbConnected);
            return Value;
        }

        public void SetKeyValue(T Value)
        {
            bool zbConnected = Licence.Connect();
            DoSetKeyValue(Value);
            Licence.Disconnect(zbConnected);
        }
        #endregion
    }
}
