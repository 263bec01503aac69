using System;
using System.Text;
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing
{
  /// <summary>
  /// Text value stored on the key (UTF-8).
  /// </summary>
  public class CStringFeature : CValueFeature<string>
  {
    public CStringFeature(uint ID, string sName, CSafeNetLicence PLicence) : base(ID, sName, PLicence)
    {
    }

    protected override string DoGetKeyValue()
    {
      return Encoding.UTF8.GetString(((CSafeNetLicence)Licence).ReadFeature(ID)).TrimEnd('\0');
    }

    protected override void DoSetKeyValue(string Value)
    {
      ((CSafeNetLicence)Licence).WriteFeature(ID, Encoding.UTF8.GetBytes(Value));
    }
  }

  /// <summary>
  /// Unsigned 32-bit value stored on the key.
  /// </summary>
  public class CUInt32Feature : CValueFeature<uint>
  {
    public CUInt32Feature(uint ID, string sName, CSafeNetLicence PLicence) : base(ID, sName, PLicence)
    {
    }

    protected override uint DoGetKeyValue()
    {
      return BitConverter.ToUInt32(((CSafeNetLicence)Licence).ReadFeature(ID), 0);
    }

    protected override void DoSetKeyValue(uint Value)
    {
      ((CSafeNetLicence)Licence).WriteFeature(ID, BitConverter.GetBytes(Value));
    }
  }

  /// <summary>
  /// UTC date stored on the key as ticks; zero ticks means not yet set.
  /// </summary>
  public class CDateTimeFeature : CValueFeature<DateTime>
  {
    public CDateTimeFeature(uint ID, string sName, CSafeNetLicence PLicence) : base(ID, sName, PLicence)
    {
    }

    public bool IsDefined()
    {
      return GetKeyValue() != DefaultValue;
    }

    protected override DateTime DoGetKeyValue()
    {
      return new DateTime(BitConverter.ToInt64(((CSafeNetLicence)Licence).ReadFeature(ID), 0), DateTimeKind.Utc);
    }

    protected override void DoSetKeyValue(DateTime Value)
    {
      ((CSafeNetLicence)Licence).WriteFeature(ID, BitConverter.GetBytes(Value.Ticks));
    }
  }

  /// <summary>
  /// ECC feature of the key: signs with the key's private key, verifies against the public key.
  /// </summary>
  public class CECCFeature : CFeature
  {
    private readonly CKey zPublicKey;

    public CECCFeature(uint ID, string sName, CKey PublicKey, CSafeNetLicence PLicence) : base(ID, sName, PLicence)
    {
      zPublicKey = PublicKey;
    }

    public byte[] Sign(byte[] bSignBuffer)
    {
      CSafeNetLicence licence = (CSafeNetLicence)Licence;
      bool bConnected = licence.Connect();
      try { return licence.Sign(ID, bSignBuffer); }
      finally { licence.Disconnect(bConnected); }
    }

    public byte[] Verify(byte[] bVerifyBuffer)
    {
      CSafeNetLicence licence = (CSafeNetLicence)Licence;
      bool bConnected = licence.Connect();
      try { return licence.Verify(ID, zPublicKey, bVerifyBuffer); }
      finally { licence.Disconnect(bConnected); }
    }
  }

  /// <summary>
  /// AES feature of the key: encrypts and decrypts, and answers challenges from the query tables;
  /// the key's answer must match the same row of the response table (full or demo licence).
  /// </summary>
  public class CAESFeature : CFeature
  {
    private readonly uint ziQueryCount;
    private readonly uint ziQueryLength;
    private readonly CByteBuffer zQuery;
    private readonly CByteBuffer zResponse;
    private readonly CByteBuffer zQueryDemo;
    private readonly CByteBuffer zResponseDemo;
    private readonly Random zRandom = new Random();

    public CAESFeature(uint ID, string sName, uint iQueryCount, uint iQueryLength,
                       CByteBuffer Query, CByteBuffer Response, CByteBuffer QueryDemo, CByteBuffer ResponseDemo,
                       CSafeNetLicence PLicence)
      : base(ID, sName, PLicence)
    {
      ziQueryCount = iQueryCount;
      ziQueryLength = iQueryLength;
      zQuery = Query;
      zResponse = Response;
      zQueryDemo = QueryDemo;
      zResponseDemo = ResponseDemo;
    }

    public uint LeftDuration
    {
      get
      {
        uint iLeftDuration, iLeftExecutionCount;
        GetFeatureInfo(out iLeftDuration, out iLeftExecutionCount);
        return iLeftDuration;
      }
    }

    public uint LeftExecutionCount
    {
      get
      {
        uint iLeftDuration, iLeftExecutionCount;
        GetFeatureInfo(out iLeftDuration, out iLeftExecutionCount);
        return iLeftExecutionCount;
      }
    }

    public byte[] Encrypt(byte[] bPlainBuffer)
    {
      CSafeNetLicence licence = (CSafeNetLicence)Licence;
      bool bConnected = licence.Connect();
      try { return licence.Encrypt(ID, bPlainBuffer); }
      finally { licence.Disconnect(bConnected); }
    }

    public byte[] Decrypt(byte[] bCypherBuffer)
    {
      CSafeNetLicence licence = (CSafeNetLicence)Licence;
      bool bConnected = licence.Connect();
      try { return licence.Decrypt(ID, bCypherBuffer); }
      finally { licence.Disconnect(bConnected); }
    }

    public bool QueryFeature(bool bUpdateCounters)
    {
      CSafeNetLicence licence = (CSafeNetLicence)Licence;
      bool bConnected = licence.Connect();
      try
      {
        return Query(licence, zQuery, zResponse, bUpdateCounters) || Query(licence, zQueryDemo, zResponseDemo, bUpdateCounters);
      }
      finally
      {
        licence.Disconnect(bConnected);
      }
    }

    private bool Query(CSafeNetLicence licence, CByteBuffer Query, CByteBuffer Response, bool bUpdateCounters)
    {
      byte[,] bQueries = Query.GetBytes();
      byte[,] bResponses = Response.GetBytes();
      int iRows = Math.Min((int)ziQueryCount, Math.Min(bQueries.GetLength(0), bResponses.GetLength(0)));
      int iLength = Math.Min((int)ziQueryLength, bQueries.GetLength(1));
      int iRow = zRandom.Next(iRows);

      byte[] bQuery = new byte[iLength];
      for (int i = 0; i < iLength; i++) bQuery[i] = bQueries[iRow, i];

      byte[] bAnswer = licence.QueryFeature(ID, bUpdateCounters, bQuery);
      if (bAnswer == null || bAnswer.Length < bResponses.GetLength(1)) return false;
      for (int i = 0; i < bResponses.GetLength(1); i++)
      {
        if (bAnswer[i] != bResponses[iRow, i]) return false;
      }
      return true;
    }

    private void GetFeatureInfo(out uint iLeftDuration, out uint iLeftExecutionCount)
    {
      CSafeNetLicence licence = (CSafeNetLicence)Licence;
      bool bConnected = licence.Connect();
      try { licence.GetFeatureInfo(ID, out iLeftDuration, out iLeftExecutionCount); }
      finally { licence.Disconnect(bConnected); }
    }
  }
}
