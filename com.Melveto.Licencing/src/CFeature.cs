/*
 * Base for a licence feature identified by a number and a name. It keeps a reference to its owning
 * licence for subclasses to use. The ID is the key the licence files the feature under, so it must
 * be unique within one licence.
 */
namespace com.Melveto.Licencing
{
    public abstract class CFeature
    {
        #region Private Fields
        private CLicence zPLicence;
        private uint zID;
        private string zsName;
        readonly object zLocker = new object();

        #endregion

        #region Public Constructors
        public CFeature(uint ID, string sName, CLicence PLicence)
        {
            zPLicence = PLicence;
            zsName = sName;
            zID = ID;
        }

        #endregion

        #region Protected Properties
        protected CLicence Licence
        {
            get { return zPLicence; }
        }
        #endregion

        #region Public Properties
        public uint ID
        {
            get { return zID; }
        }
        public string Name
        {
            get { return zsName; }
        }
        #endregion
    }
}
