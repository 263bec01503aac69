using com.Melveto.Licencing;
using Sentinel;

namespace com.Melveto.SafeNet.LicenceBrowsing
{
  /// <summary>
  /// Licence held on a SafeNet Sentinel hardware key: connecting logs in to licence iLicenceID
  /// with the software key; the features read and write their values on the key.
  /// </summary>
  public abstract class CSafeNetLicence : CLicence
  {
    private readonly uint ziLicenceID;
    private readonly uint ziFlags;
    private readonly CKey zSoftwareKey;
    private readonly SentinelKey zKey = new SentinelKey();

    public CSafeNetLicence(uint iLicenceID, uint iFlags, CKey SoftwareKey)
    {
      ziLicenceID = iLicenceID;
      ziFlags = iFlags;
      zSoftwareKey = SoftwareKey;
    }

    public uint LicenceID => ziLicenceID;

    public uint SerialNumber
    {
      get
      {
        bool bConnected = Connect();
        try
        {
          uint iSerialNumber;
          CheckRead(zKey.GetSerialNumber(out iSerialNumber), "SerialNumber");
          return iSerialNumber;
        }
        finally
        {
          Disconnect(bConnected);
        }
      }
    }

    public override string SerialCode => SerialNumber.ToString();

    public override string UniqueCode => SerialNumber.ToString() + "-" + ziLicenceID.ToString();

    public bool IsKeyConnected()
    {
      bool bConnected = Connect();
      bool bLoggedIn = zKey.IsLoggedIn;
      Disconnect(bConnected);
      return bLoggedIn;
    }

    protected override bool DoConnect()
    {
      return zKey.Login(ziLicenceID, ziFlags, zSoftwareKey.GetAsBase64()) == SentinelStatus.StatusOk;
    }

    protected override void DoDisconnect()
    {
      zKey.Logout();
    }

    protected internal byte[] ReadFeature(uint iFeatureID)
    {
      byte[] bData;
      CheckRead(zKey.Read(iFeatureID, out bData), "Read Feature=[" + iFeatureID + "]");
      return bData;
    }

    protected internal void WriteFeature(uint iFeatureID, byte[] bData)
    {
      Check(zKey.Write(iFeatureID, bData), "Write Feature=[" + iFeatureID + "]");
    }

    protected internal void GetFeatureInfo(uint iFeatureID, out uint iLeftDuration, out uint iLeftExecutionCount)
    {
      CheckRead(zKey.GetFeatureInfo(iFeatureID, out iLeftDuration, out iLeftExecutionCount), "FeatureInfo Feature=[" + iFeatureID + "]");
    }

    protected internal byte[] QueryFeature(uint iFeatureID, bool bUpdateCounters, byte[] bQuery)
    {
      byte[] bResponse;
      CheckRead(zKey.Query(iFeatureID, bUpdateCounters, bQuery, out bResponse), "Query Feature=[" + iFeatureID + "]");
      return bResponse;
    }

    protected internal byte[] Encrypt(uint iFeatureID, byte[] bPlainBuffer)
    {
      byte[] bCypherBuffer;
      Check(zKey.Encrypt(iFeatureID, bPlainBuffer, out bCypherBuffer), "Encrypt Feature=[" + iFeatureID + "]");
      return bCypherBuffer;
    }

    protected internal byte[] Decrypt(uint iFeatureID, byte[] bCypherBuffer)
    {
      byte[] bPlainBuffer;
      Check(zKey.Decrypt(iFeatureID, bCypherBuffer, out bPlainBuffer), "Decrypt Feature=[" + iFeatureID + "]");
      return bPlainBuffer;
    }

    protected internal byte[] Sign(uint iFeatureID, byte[] bSignBuffer)
    {
      byte[] bSignature;
      Check(zKey.Sign(iFeatureID, bSignBuffer, out bSignature), "Sign Feature=[" + iFeatureID + "]");
      return bSignature;
    }

    protected internal byte[] Verify(uint iFeatureID, CKey PublicKey, byte[] bVerifyBuffer)
    {
      byte[] bResult;
      Check(zKey.Verify(iFeatureID, PublicKey.GetBytes(), bVerifyBuffer, out bResult), "Verify Feature=[" + iFeatureID + "]");
      return bResult;
    }

    private void CheckRead(SentinelStatus Status, string sOperation)
    {
      if (Status != SentinelStatus.StatusOk)
        throw new CSafeNetCommunicationReadException("Licence=[" + ziLicenceID + "] " + sOperation + " Status=[" + Status + "]");
    }

    private void Check(SentinelStatus Status, string sOperation)
    {
      if (Status != SentinelStatus.StatusOk)
        throw new CSafeNetInvalidOperationException("Licence=[" + ziLicenceID + "] " + sOperation + " Status=[" + Status + "]");
    }
  }
}
