// Stand-in for the SafeNet Sentinel hardware-key runtime (key driver and its API) that
// com.Melveto.SafeNet.LicenceBrowsing talks to. No Sentinel key can be attached to this machine,
// so a login always answers KeyNotFound, the runtime's own status for "the Sentinel protection key
// was not found"; every call that needs a logged-in licence answers InvalidHandle. No key is made.
namespace Sentinel
{
    public enum SentinelStatus
    {
        StatusOk = 0,
        KeyNotFound = 7,
        InvalidHandle = 9,
    }

    public sealed class SentinelKey
    {
        private bool zbLoggedIn;

        public bool IsLoggedIn
        {
            get { return zbLoggedIn; }
        }

        // Looks for a key holding licence iLicenceID for this software key: there is none here.
        public SentinelStatus Login(uint iLicenceID, uint iFlags, string sSoftwareKey)
        {
            zbLoggedIn = false;
            return SentinelStatus.KeyNotFound;
        }

        public SentinelStatus Logout()
        {
            if (!zbLoggedIn) return SentinelStatus.InvalidHandle;
            zbLoggedIn = false;
            return SentinelStatus.StatusOk;
        }

        public SentinelStatus GetSerialNumber(out uint iSerialNumber)
        {
            iSerialNumber = 0;
            return SentinelStatus.InvalidHandle;
        }

        public SentinelStatus Read(uint iFeatureID, out byte[] bData)
        {
            bData = null;
            return SentinelStatus.InvalidHandle;
        }

        public SentinelStatus Write(uint iFeatureID, byte[] bData)
        {
            return SentinelStatus.InvalidHandle;
        }

        public SentinelStatus GetFeatureInfo(uint iFeatureID, out uint iLeftDuration, out uint iLeftExecutionCount)
        {
            iLeftDuration = 0;
            iLeftExecutionCount = 0;
            return SentinelStatus.InvalidHandle;
        }

        public SentinelStatus Query(uint iFeatureID, bool bUpdateCounters, byte[] bQuery, out byte[] bResponse)
        {
            bResponse = null;
            return SentinelStatus.InvalidHandle;
        }

        public SentinelStatus Encrypt(uint iFeatureID, byte[] bPlain, out byte[] bCypher)
        {
            bCypher = null;
            return SentinelStatus.InvalidHandle;
        }

        public SentinelStatus Decrypt(uint iFeatureID, byte[] bCypher, out byte[] bPlain)
        {
            bPlain = null;
            return SentinelStatus.InvalidHandle;
        }

        public SentinelStatus Sign(uint iFeatureID, byte[] bData, out byte[] bSignature)
        {
            bSignature = null;
            return SentinelStatus.InvalidHandle;
        }

        public SentinelStatus Verify(uint iFeatureID, byte[] bPublicKey, byte[] bData, out byte[] bResult)
        {
            bResult = null;
            return SentinelStatus.InvalidHandle;
        }
    }
}
