/*
 * Works out which licence is active on this machine and hands its limits to the caller.
 * VerifyHardwareKeysState first reads a registry switch; if key checking is off it returns fixed
 * Top-hotel limits, otherwise it asks up to seven licence singletons for their state in a fixed
 * order and reads the first activated one. That switch is stored in a field and steers where
 * SetAESFlashKey later writes, so SetAESFlashKey follows the most recent VerifyHardwareKeysState
 * call. The remaining methods wrap the activation object CWCSLicenceGest, turning its exceptions
 * into logged false or null results.
 */
namespace Melveto.Classes.SentinelHardwarekey {
  using System;
  using BIG.Shared.Classes;
  using com.Melveto.Licencing;
  using com.Melveto.SafeNet.LicenceBrowsing.Library.WCS;
  using BIG.Static;
  #region Enumeratori

  /// <summary>
  /// Software family reported by VerifyHardwareKeysState; it stays Unknown when no licence is found
  /// or an exception is caught.
  /// </summary>
  public enum Licence_TypeVersion
  {
    Unknown = 0,
    Hotel,
    Office,
    // Name used by the WCS service (024): the demo licence, on which it turns every environment of type 3 into type 2.
    ASCENSORE_DEMO,
  }

  /// <summary>
  /// Hotel edition reported next to a Hotel type. Office and client licences always report Unknown
  /// here, so callers must also check Type and IsClient.
  /// </summary>
  public enum Licence_HotelVersion
  {
    Unknown = 0,
    Basic,
    Top,
    BasicRoomLimited,
    Light,
  }

  #endregion Enumeratori

  /// <summary>
  /// Each public method catches its own exceptions, logs them at level 99 with the method name, and
  /// returns false or null. Activate is the exception: it catches only three exception types.
  /// </summary>
  public class HardwareKeyUtilities
  {

    Logger bigLogger;

    /// <summary>
    /// Only the logger reference is copied into the field; the ref is never reassigned, so the
    /// caller's variable is not changed.
    /// </summary>
    public HardwareKeyUtilities(ref Logger BigLogger)
    {
      this.bigLogger = BigLogger;
    }

    /// <summary>
    /// Name of the registry value that turns hardware licence checking on or off.
    /// </summary>
    const string REGITEM_CHECKKEYPRESENCE = "CheckKeyPresence";

    /// <summary>
    /// Starts true and is overwritten on every VerifyHardwareKeysState call that gets as far as the
    /// registry read. SetAESFlashKey reads it, so calling SetAESFlashKey before any verification
    /// behaves as if checking were on.
    /// </summary>
    bool CheckKeyPresence = true;

    /// <summary>
    /// 16-byte buffer returned as AESFlashKey only when key checking is off. SetAESFlashKey
    /// replaces it in that mode.
    /// </summary>
    byte[] aesFlashKey = new byte[16];

    /// <summary>
    /// Returns true when a usable licence was found, or when checking is off, and fills the out
    /// values from it. MajorFeatureVerified is reported separately, so a true result can still come
    /// with an outdated major version.
    /// </summary>
    public bool VerifyHardwareKeysState(string ApplicationVersion, out Licence_TypeVersion Type, out Licence_HotelVersion HotelVersion, out Boolean IsClient, out Boolean MajorFeatureVerified, 
 out UInt32 MaxConnections, out UInt32 MaxRooms, out string SoftwareCode, out UInt32 SerialNumber, out byte[] AESFlashKey)
    {
      // These defaults are what callers receive when every licence is unlicensed, or when a
      // non-activated state stops the search: one connection, one room, Unknown types.
      bool blnRetVal = false;
      Type = Licence_TypeVersion.Unknown;
      HotelVersion = Licence_HotelVersion.Unknown;
      IsClient = false;
      MajorFeatureVerified = false;
      MaxConnections = (UInt32)1;
      MaxRooms = (UInt32)1;
      SoftwareCode = "";
      SerialNumber = (UInt32)0;
      AESFlashKey = null;
      // Major version is the text before the first dot, e.g. "2.7.1" gives 2. The parse runs
      // outside the try block, so input with no dot (IndexOf gives -1, Substring throws) or with a
      // non-numeric prefix reaches the caller as an exception and is not logged.
      UInt32 MajorFeature = System.Convert.ToUInt32(ApplicationVersion.Substring(0, ApplicationVersion.IndexOf('.')));
      UInt32 MajorFeatureKey = 0;
      try
      {
        bool CheckNextkey = false;

        // Result is kept in the field so that SetAESFlashKey knows whether to write to a licence
        // object or to the local buffer.
        CheckKeyPresence = Registry.GetKeyFromRegAsBool("SOFTWARE\\BIG\\WelbeRia2\\BIGGateways\\SelviRel", REGITEM_CHECKKEYPRESENCE, true, false);

        // With checking off, no licence object is contacted and the result is always true.
        if (!CheckKeyPresence)
        {
          blnRetVal = true;
          Type = Licence_TypeVersion.Hotel;
          HotelVersion = Licence_HotelVersion.Top;
          IsClient = false;
          // Key major is fixed at 0, so MajorFeatureVerified is true only for application version
          // 0.x; for "1.14" the parsed major is 1, 0 >= 1 fails, and the flag is false.
          MajorFeatureKey = 0;
          MaxConnections = (UInt32)100;
          MaxRooms = (UInt32)100;
          SoftwareCode = "";
          SerialNumber = (UInt32)0;
          // Returns the field buffer, or whatever SetAESFlashKey stored there last.
          AESFlashKey = aesFlashKey;
          if (MajorFeatureKey >= MajorFeature) //Può essere  >= poiché gli hotel sono uguali fino alla 1.14
          {
            MajorFeatureVerified = true;
          }
          else
          {
            MajorFeatureVerified = false;
          }
        }
        else
        {

          {
            // Licences are probed in a fixed order: Basic, Top, Light, Office, Client,
            // OfficeClient, BasicRoomLimited. Only UNLICENSED moves on to the next one; any other
            // state ends the search. For example, if Basic is EXPIRED, the result is false and Top
            // is never queried.
            switch (((CLicence)CWCSLicenceBasicFull.Instance).GetState())
            {
              case CLicence.StateEnum.UNLICENSED:
                {
                  // Setting CheckNextkey is the only way the next block runs; every block clears
                  // it first, so one UNLICENSED answer unlocks exactly one more probe.
                  blnRetVal = false;
                  CheckNextkey = true;
                }
                break;
              case CLicence.StateEnum.ACTIVATED:
                {
                  blnRetVal = true;
                  Type = Licence_TypeVersion.Hotel;
                  HotelVersion = Licence_HotelVersion.Basic;
                  IsClient = false;
                  // Connect must come before the property reads and Disconnect after them. If a
                  // read throws, Disconnect is skipped, the catch below returns false, and any out
                  // values already copied keep what they were given.
                  CWCSLicenceBasicFull.Instance.Connect();
                  MajorFeatureKey = CWCSLicenceBasicFull.Instance.Major;
                  MaxConnections = CWCSLicenceBasicFull.Instance.MaxConnections;
                  MaxRooms = CWCSLicenceBasicFull.Instance.MaxRooms;
                  SoftwareCode = CWCSLicenceBasicFull.Instance.SoftwareCode;
                  SerialNumber = CWCSLicenceBasicFull.Instance.SerialNumber;
                  AESFlashKey = CWCSLicenceBasicFull.Instance.AESFlashKey;
                  CWCSLicenceBasicFull.Instance.Disconnect();
                  // Version check, e.g. a key major of 3 with application "2.x" passes (3 >= 2),
                  // while a key major of 1 fails.
                  if (MajorFeatureKey >= MajorFeature) //Può essere  >= poiché gli hotel sono uguali fino alla 1.14
                  {
                    MajorFeatureVerified = true;
                  }
                  else
                  {
                    MajorFeatureVerified = false;
                  }
                }
                break;
              // Any of these states stops the chain with false and leaves the defaults, except
              // fields already set by earlier blocks, which are none because only UNLICENSED
              // reaches a later block.
              case CLicence.StateEnum.UNKNOWN:
              case CLicence.StateEnum.RESERVED:
              case CLicence.StateEnum.EXPIRED:
              case CLicence.StateEnum.INVALID:
                {
                  blnRetVal = false;
                }
                break;
            }
          }


          if (CheckNextkey)
          {
            CheckNextkey = false;
            // Reached only when Basic reported UNLICENSED.
            switch (((CLicence)CWCSLicenceTopFull.Instance).GetState())
            {
              case CLicence.StateEnum.UNLICENSED:
                {
                  blnRetVal = false;
                  CheckNextkey = true;
                }
                break;
              // Same read sequence as the Basic block; only HotelVersion differs.
              case CLicence.StateEnum.ACTIVATED:
                {
                  blnRetVal = true;
                  Type = Licence_TypeVersion.Hotel;
                  HotelVersion = Licence_HotelVersion.Top;
                  IsClient = false;
                  CWCSLicenceTopFull.Instance.Connect();
                  MajorFeatureKey = CWCSLicenceTopFull.Instance.Major;
                  MaxConnections = CWCSLicenceTopFull.Instance.MaxConnections;
                  MaxRooms = CWCSLicenceTopFull.Instance.MaxRooms;
                  SoftwareCode = CWCSLicenceTopFull.Instance.SoftwareCode;
                  SerialNumber = CWCSLicenceTopFull.Instance.SerialNumber;
                  AESFlashKey = CWCSLicenceTopFull.Instance.AESFlashKey;
                  CWCSLicenceTopFull.Instance.Disconnect();
                  if (MajorFeatureKey >= MajorFeature)
                  {
                    MajorFeatureVerified = true;
                  }
                  else
                  {
                    MajorFeatureVerified = false;
                  }
                }
                break;
              case CLicence.StateEnum.UNKNOWN:
              case CLicence.StateEnum.RESERVED:
              case CLicence.StateEnum.EXPIRED:
              case CLicence.StateEnum.INVALID:
                {
                  blnRetVal = false;
                }
                break;
            }
          }


          if (CheckNextkey)
          {
            CheckNextkey = false;
            // Reached only after Basic and Top were both UNLICENSED.
            switch (((CLicence)CWCSLicenceLightFull.Instance).GetState())
            {
              case CLicence.StateEnum.UNLICENSED:
                {
                  blnRetVal = false;
                  CheckNextkey = true;
                }
                break;
              case CLicence.StateEnum.ACTIVATED:
                {
                  blnRetVal = true;
                  Type = Licence_TypeVersion.Hotel;
                  HotelVersion = Licence_HotelVersion.Light;
                  IsClient = false;
                  CWCSLicenceLightFull.Instance.Connect();
                  MajorFeatureKey = CWCSLicenceLightFull.Instance.Major;
                  MaxConnections = CWCSLicenceLightFull.Instance.MaxConnections;
                  MaxRooms = CWCSLicenceLightFull.Instance.MaxRooms;
                  SoftwareCode = CWCSLicenceLightFull.Instance.SoftwareCode;
                  SerialNumber = CWCSLicenceLightFull.Instance.SerialNumber;
                  AESFlashKey = CWCSLicenceLightFull.Instance.AESFlashKey;
                  CWCSLicenceLightFull.Instance.Disconnect();
                  if (MajorFeatureKey >= MajorFeature)
                  {
                    MajorFeatureVerified = true;
                  }
                  else
                  {
                    MajorFeatureVerified = false;
                  }
                }
                break;
              case CLicence.StateEnum.UNKNOWN:
              case CLicence.StateEnum.RESERVED:
              case CLicence.StateEnum.EXPIRED:
              case CLicence.StateEnum.INVALID:
                {
                  blnRetVal = false;
                }
                break;
            }
          }


          if (CheckNextkey)
          {
            CheckNextkey = false;
            // First non-hotel candidate: an activated Office licence sets Type to Office and
            // leaves HotelVersion Unknown.
            switch (((CLicence)CWCSLicenceOfficeFull.Instance).GetState())
            {
              case CLicence.StateEnum.UNLICENSED:
                {
                  blnRetVal = false;
                  CheckNextkey = true;
                }
                break;
              case CLicence.StateEnum.ACTIVATED:
                {
                  blnRetVal = true;
                  Type = Licence_TypeVersion.Office;
                  HotelVersion = Licence_HotelVersion.Unknown;
                  IsClient = false;
                  CWCSLicenceOfficeFull.Instance.Connect();
                  MajorFeatureKey = CWCSLicenceOfficeFull.Instance.Major;
                  MaxConnections = CWCSLicenceOfficeFull.Instance.MaxConnections;
                  MaxRooms = CWCSLicenceOfficeFull.Instance.MaxRooms;
                  SoftwareCode = CWCSLicenceOfficeFull.Instance.SoftwareCode;
                  SerialNumber = CWCSLicenceOfficeFull.Instance.SerialNumber;
                  AESFlashKey = CWCSLicenceOfficeFull.Instance.AESFlashKey;
                  CWCSLicenceOfficeFull.Instance.Disconnect();
                  if (MajorFeatureKey >= MajorFeature)
                  {
                    MajorFeatureVerified = true;
                  }
                  else
                  {
                    MajorFeatureVerified = false;
                  }
                }
                break;
              case CLicence.StateEnum.UNKNOWN:
              case CLicence.StateEnum.RESERVED:
              case CLicence.StateEnum.EXPIRED:
              case CLicence.StateEnum.INVALID:
                {
                  blnRetVal = false;
                }
                break;
            }
          }


          if (CheckNextkey)
          {
            CheckNextkey = false;
            // Client hotel licence: Type is Hotel but HotelVersion stays Unknown, so
            // SetAESFlashKey routes on IsClient instead of the edition.
            switch (((CLicence)CWCSLicenceClientFull.Instance).GetState())
            {
              case CLicence.StateEnum.UNLICENSED:
                {
                  blnRetVal = false;
                  CheckNextkey = true;
                }
                break;
              case CLicence.StateEnum.ACTIVATED:
                {
                  blnRetVal = true;
                  Type = Licence_TypeVersion.Hotel;
                  HotelVersion = Licence_HotelVersion.Unknown;
                  IsClient = true;
                  CWCSLicenceClientFull.Instance.Connect();
                  MajorFeatureKey = CWCSLicenceClientFull.Instance.Major;
                  MaxConnections = CWCSLicenceClientFull.Instance.MaxConnections;
                  MaxRooms = CWCSLicenceClientFull.Instance.MaxRooms;
                  SoftwareCode = CWCSLicenceClientFull.Instance.SoftwareCode;
                  SerialNumber = CWCSLicenceClientFull.Instance.SerialNumber;
                  AESFlashKey = CWCSLicenceClientFull.Instance.AESFlashKey;
                  CWCSLicenceClientFull.Instance.Disconnect();
                  if (MajorFeatureKey >= MajorFeature)
                  {
                    MajorFeatureVerified = true;
                  }
                  else
                  {
                    MajorFeatureVerified = false;
                  }
                }
                break;
              case CLicence.StateEnum.UNKNOWN:
              case CLicence.StateEnum.RESERVED:
              case CLicence.StateEnum.EXPIRED:
              case CLicence.StateEnum.INVALID:
                {
                  blnRetVal = false;
                }
                break;
            }
          }


          if (CheckNextkey)
          {
            CheckNextkey = false;
            // Office client licence: reported as Office with IsClient true.
            switch (((CLicence)CWCSLicenceOfficeClientFull.Instance).GetState())
            {
              case CLicence.StateEnum.UNLICENSED:
                {
                  blnRetVal = false;
                  CheckNextkey = true;
                }
                break;
              case CLicence.StateEnum.ACTIVATED:
                {
                  blnRetVal = true;
                  Type = Licence_TypeVersion.Office;
                  HotelVersion = Licence_HotelVersion.Unknown;
                  IsClient = true;
                  CWCSLicenceOfficeClientFull.Instance.Connect();
                  MajorFeatureKey = CWCSLicenceOfficeClientFull.Instance.Major;
                  MaxConnections = CWCSLicenceOfficeClientFull.Instance.MaxConnections;
                  MaxRooms = CWCSLicenceOfficeClientFull.Instance.MaxRooms;
                  SoftwareCode = CWCSLicenceOfficeClientFull.Instance.SoftwareCode;
                  SerialNumber = CWCSLicenceOfficeClientFull.Instance.SerialNumber;
                  AESFlashKey = CWCSLicenceOfficeClientFull.Instance.AESFlashKey;
                  CWCSLicenceOfficeClientFull.Instance.Disconnect();
                  if (MajorFeatureKey >= MajorFeature)
                  {
                    MajorFeatureVerified = true;
                  }
                  else
                  {
                    MajorFeatureVerified = false;
                  }
                }
                break;
              case CLicence.StateEnum.UNKNOWN:
              case CLicence.StateEnum.RESERVED:
              case CLicence.StateEnum.EXPIRED:
              case CLicence.StateEnum.INVALID:
                {
                  blnRetVal = false;
                }
                break;
            }
          }


          if (CheckNextkey)
          {
            CheckNextkey = false;
            // Last candidate. If it is also UNLICENSED, CheckNextkey is set but nothing follows,
            // so the method returns false with all defaults.
            switch (((CLicence)CWCSLicenceBasicRoomLimitedFull.Instance).GetState())
            {
              case CLicence.StateEnum.UNLICENSED:
                {
                  blnRetVal = false;
                  CheckNextkey = true;
                }
                break;
              case CLicence.StateEnum.ACTIVATED:
                {
                  blnRetVal = true;
                  Type = Licence_TypeVersion.Hotel;
                  HotelVersion = Licence_HotelVersion.BasicRoomLimited;
                  IsClient = false;
                  CWCSLicenceBasicRoomLimitedFull.Instance.Connect();
                  MajorFeatureKey = CWCSLicenceBasicRoomLimitedFull.Instance.Major;
                  MaxConnections = CWCSLicenceBasicRoomLimitedFull.Instance.MaxConnections;
                  MaxRooms = CWCSLicenceBasicRoomLimitedFull.Instance.MaxRooms;
                  SoftwareCode = CWCSLicenceBasicRoomLimitedFull.Instance.SoftwareCode;
                  SerialNumber = CWCSLicenceBasicRoomLimitedFull.Instance.SerialNumber;
                  AESFlashKey = CWCSLicenceBasicRoomLimitedFull.Instance.AESFlashKey;
                  CWCSLicenceBasicRoomLimitedFull.Instance.Disconnect();
                  if (MajorFeatureKey >= MajorFeature) //Può essere  >= poiché gli hotel sono uguali fino alla 1.14
                  {
                    MajorFeatureVerified = true;
                  }
                  else
                  {
                    MajorFeatureVerified = false;
                  }
                }
                break;
              case CLicence.StateEnum.UNKNOWN:
              case CLicence.StateEnum.RESERVED:
              case CLicence.StateEnum.EXPIRED:
              case CLicence.StateEnum.INVALID:
                {
                  blnRetVal = false;
                }
                break;
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Covers failures from the registry read and from every licence call, including a Connect
        // or property read that throws partway through.
        bigLogger.Log(99, GetType().Name, "VerifyHardwareKeysState", ex.Message);
        blnRetVal = false;
      }
      return blnRetVal;
    }

    /// <summary>
    /// The Type, edition and IsClient arguments should be the values VerifyHardwareKeysState
    /// reported, because they choose which licence object receives the key. Combinations with no
    /// match, such as type Unknown or a non-client hotel with edition Unknown, store nothing yet
    /// still return true.
    /// </summary>
    public bool SetAESFlashKey(byte[] AESFlashKey, Licence_TypeVersion SWType, Licence_HotelVersion HotelVersionType, bool IsClient)
    {
      try
      {
        // Uses the switch from the last verification: when on, the key goes to the licence object;
        // when off, it goes to the local buffer that the bypass branch returns.
        if (CheckKeyPresence)
        {
          switch (SWType)
          {
            case Licence_TypeVersion.Hotel:
              // Non-client hotel licences are told apart by edition. Client hotel licences have
              // one object, whatever HotelVersionType says.
              if (!IsClient)
              {
                switch (HotelVersionType)
                {
                  case Licence_HotelVersion.Light:
                    CWCSLicenceLightFull.Instance.AESFlashKey = AESFlashKey;
                    break;
                  case Licence_HotelVersion.Basic:
                    CWCSLicenceBasicFull.Instance.AESFlashKey = AESFlashKey;
                    break;
                  case Licence_HotelVersion.Top:
                    CWCSLicenceTopFull.Instance.AESFlashKey = AESFlashKey;
                    break;
                  case Licence_HotelVersion.BasicRoomLimited:
                    CWCSLicenceBasicRoomLimitedFull.Instance.AESFlashKey = AESFlashKey;
                    break;
                  default:
                    break;
                }
              }
              else
              {
                CWCSLicenceClientFull.Instance.AESFlashKey = AESFlashKey;
              }
              break;
            case Licence_TypeVersion.Office:
              if (!IsClient)
              {
                CWCSLicenceOfficeFull.Instance.AESFlashKey = AESFlashKey;
              }
              else
              {
                CWCSLicenceOfficeClientFull.Instance.AESFlashKey = AESFlashKey;
              }
              break;
            default:
              break;
          }
        }
        else
        {
          // Only the array reference is kept, so later changes the caller makes to that array show
          // up in the next bypass result.
          this.aesFlashKey = AESFlashKey;
        }
        return true;
      }
      catch (Exception exc)
      {
        bigLogger.Log(99, GetType().Name, "SetAESFlashKey", exc.Message);
        return false;
      }
    }

    /// <summary>
    /// Returns the request bytes from the activation object, or null if building them throws.
    /// Callers must check for null before sending the request.
    /// </summary>
    public byte[] GetActivationRequest()
    {
      try
      {
        return CWCSLicenceGest.Instance.CreateActivationRequest();
      }
      catch (Exception exc)
      {
        bigLogger.Log(99, GetType().Name, "GetActivationRequest", exc.Message);
        return null;
      }
    }

    /// <summary>
    /// Returns true only when the activation object accepts the request and activation codes
    /// without throwing. Only the three listed exception types are turned into false; any other
    /// exception reaches the caller and is not logged.
    /// </summary>
    public bool Activate(byte[] RequestCode, byte[] ActivationCode)
    {
      try
      {
        CWCSLicenceGest.Instance.Activate(RequestCode, ActivationCode);
        return true;
      }
      catch (com.Melveto.SafeNet.LicenceBrowsing.Library.CQualaraKeyInvalidActivationException)
      {
        // Only the exception type name is logged, not its message.
        bigLogger.Log(99, GetType().Name, "Activate", "CQualaraKeyInvalidActivationException");
        return false;
      }
      catch (com.Melveto.SafeNet.LicenceBrowsing.Library.CQualaraKeyNotActivableException)
      {
        bigLogger.Log(99, GetType().Name, "Activate", "CQualaraKeyNotActivableException");
        return false;
      }
      catch (com.Melveto.SafeNet.LicenceBrowsing.Library.CQualaraKeyInvalidOperationException)
      {
        bigLogger.Log(99, GetType().Name, "Activate", "CQualaraKeyInvalidOperationException");
        return false;
      }
    }

    /// <summary>
    /// True only when the activation object reports ACTIVATED. Every other state, including ones
    /// not listed, gives false.
    /// </summary>
    public bool VerifyGestActivation()
    {
      try
      {
        CLicence.StateEnum licState;
        try
        {
          // Read in its own try so that a failure here is logged with context text that names the
          // GetState call, apart from the outer catch.
          licState = ((CLicence)CWCSLicenceGest.Instance).GetState();
        }
        catch (Exception exc)
        {
          bigLogger.Log(99, GetType().Name, "VerifyGestActivation - CWCSLicenceGest.Instance.GetState()", exc.Message);
          return false;
        }
        bool blnRetVal = false;
        switch (licState)
        {
          case CLicence.StateEnum.UNLICENSED:
            {
              blnRetVal = false;
            }
            break;
          case CLicence.StateEnum.ACTIVATED:
            {
              blnRetVal = true;
            }
            break;
          case CLicence.StateEnum.UNKNOWN:
            {
              blnRetVal = false;
            }
            break;
          case CLicence.StateEnum.RESERVED:
            {
              blnRetVal = false;
            }
            break;
          case CLicence.StateEnum.EXPIRED:
            {
              blnRetVal = false;
            }
            break;
          case CLicence.StateEnum.INVALID:
            {
              blnRetVal = false;
            }
            break;
          default:
            {
              blnRetVal = false;
            }
            break;
        }
        return (blnRetVal);
      }
      catch (Exception exc)
      {
        // The switch below GetState has no calls that can throw, so this outer catch is a last
        // guard that logs under the plain method name.
        bigLogger.Log(99, GetType().Name, "VerifyGestActivation", exc.Message);
        return false;
      }
    }
  }
}
