/*
 * Holds a file-system path for a file-based PMS link. IsNull reports it unset when the path is
 * empty or is still the UNDEFINED sentinel.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Parameters
{
    internal class CGenericPMSCommunicationParameters : IFileCommunicationParameters
    {
        internal const String UNDEFINED_PATH_STR = "UNDEFINED";
        private String zPath = UNDEFINED_PATH_STR;

        public string Path
        {
            get { return zPath; }
            set { zPath = value; }
        }
        public CGenericPMSCommunicationParameters():base()
        {
        }
        internal CGenericPMSCommunicationParameters(String path)
            : this()
        {
            zPath = path;
        }
        public Boolean IsNull()
        {
            // A null path assigned through the setter throws NullReferenceException here instead
            // of counting as unset.
            return zPath.Equals(string.Empty) || zPath.Equals(UNDEFINED_PATH_STR);
        }
    }
}
