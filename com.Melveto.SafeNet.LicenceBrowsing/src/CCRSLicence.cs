/*
 * Defines a SafeNet licence whose stored features track article, version, locale, execution
 * history and the registration, activation, demo, grace and extension periods. The constructor
 * registers each feature under a numeric ID, and the Feature_ accessors fetch features by those
 * same IDs, so the two lists must stay in step. The constructor also builds a CActivator and a
 * CCommunicator and passes them to Initialize. As a result, activation and extension can happen
 * either through an exchanged request/response pair or through a typed activation code. GetState
 * works out the state from the stored dates and day counts, checking activation first, then
 * registration, then first execution.
 */
using System;
using com.Melveto.Licencing;
using com.Melveto.SafeNet.LicenceBrowsing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
  public abstract class CCRSLicence : CSafeNetLicence
  {
    /// <summary>
    /// Each accessor looks up a feature by the ID it was registered under in the constructor. If an
    /// ID changes in one place but not the other, the lookup breaks.
    /// </summary>
    protected internal CStringFeature Feature_RegistrationCode => GetFeature<CStringFeature>(55u);

    protected internal CStringFeature Feature_ActivationCode => GetFeature<CStringFeature>(56u);

    protected internal CDateTimeFeature Feature_RegistrationDate => GetFeature<CDateTimeFeature>(99u);

    protected internal CDateTimeFeature Feature_ActivationDate => GetFeature<CDateTimeFeature>(81u);

    protected internal CUInt32Feature Feature_DemoDays => GetFeature<CUInt32Feature>(83u);

    protected internal CUInt32Feature Feature_RegistrationDays => GetFeature<CUInt32Feature>(103u);

    protected internal CUInt32Feature Feature_ActivationDays => GetFeature<CUInt32Feature>(82u);

    protected internal CUInt32Feature Feature_GraceDays => GetFeature<CUInt32Feature>(84u);

    protected internal CDateTimeFeature Feature_ExtensionDate => GetFeature<CDateTimeFeature>(100u);

    private CStringFeature Feature_ArticleCode => GetFeature<CStringFeature>(53u);

    private CUInt32Feature Feature_Major => GetFeature<CUInt32Feature>(62u);

    private CStringFeature Feature_SoftwareCode => GetFeature<CStringFeature>(67u);

    private CStringFeature Feature_LocaleCode => GetFeature<CStringFeature>(69u);

    private CDateTimeFeature Feature_FirstExecutionDate => GetFeature<CDateTimeFeature>(72u);

    private CDateTimeFeature Feature_LastExecutionDate => GetFeature<CDateTimeFeature>(73u);

    private CUInt32Feature Feature_ExecutionCount => GetFeature<CUInt32Feature>(77u);

    private CECCFeature Feature_ECC => GetFeature<CECCFeature>(85u);

    private CAESFeature Feature_AES => GetFeature<CAESFeature>(86u);

    /// <summary>
    /// These read-only views of the identity features are also copied into every outgoing request
    /// by DoConfigureRequest.
    /// </summary>
    public string ArticleCode => Feature_ArticleCode.GetKeyValue();

    public uint Major => Feature_Major.GetKeyValue();

    public string SoftwareCode => Feature_SoftwareCode.GetKeyValue();

    public string LocaleCode => Feature_LocaleCode.GetKeyValue();

    /// <summary>
    /// Encryption, decryption, signing and verification are delegated to the AES and ECC features
    /// registered in the constructor.
    /// </summary>
    protected byte[] Encrypt(byte[] bPlainBuffer)
    {
      return Feature_AES.Encrypt(bPlainBuffer);
    }

    protected byte[] Decrypt(byte[] bCypherBuffer)
    {
      return Feature_AES.Decrypt(bCypherBuffer);
    }

    protected byte[] Sign(byte[] bSignBuffer)
    {
      return Feature_ECC.Sign(bSignBuffer);
    }

    protected byte[] Verify(byte[] bVerifyBuffer)
    {
      return Feature_ECC.Verify(bVerifyBuffer);
    }

    /// <summary>
    /// The parameterless overload always asks the AES feature to update its counters.
    /// </summary>
    protected bool QueryFeature()
    {
      return QueryFeature(true);
    }

    protected bool QueryFeature(bool bUpdateCounters)
    {
      return Feature_AES.QueryFeature(bUpdateCounters);
    }

    protected uint LeftDuration => Feature_AES.LeftDuration;

    protected uint LeftExecutionCount => Feature_AES.LeftExecutionCount;

    protected uint ApplicationK => ziApplicationK;

    /// <summary>
    /// Set once in the constructor and used as the K term of every CPackageCode that the
    /// PackageCode property builds.
    /// </summary>
    uint ziApplicationK;

    public CCRSLicence(uint iApplicationK, uint iLicenceID, CKey SoftwareKey) : base(iLicenceID, 0u, SoftwareKey)
    {
      AddFeature(new CStringFeature(53u, "ArticleCode", this));
      AddFeature(new CUInt32Feature(62u, "Major", this));
      AddFeature(new CStringFeature(67u, "SoftwareCode", this));
      AddFeature(new CStringFeature(69u, "LocaleCode", this));

      AddFeature(new CDateTimeFeature(72u, "FirstExecutionDate", this));
      AddFeature(new CDateTimeFeature(73u, "LastExecutionDate", this));
      AddFeature(new CUInt32Feature(77u, "ExecutionCount", this));

      AddFeature(new CStringFeature(55u, "RegistrationCode", this));
      AddFeature(new CStringFeature(56u, "ActivationCode", this));
      AddFeature(new CDateTimeFeature(99u, "RegistrationDate", this));
      AddFeature(new CDateTimeFeature(81u, "ActivationDate", this));

      AddFeature(new CUInt32Feature(83u, "DemoDays", this));
      AddFeature(new CUInt32Feature(103u, "RegistrationDays", this));
      AddFeature(new CUInt32Feature(82u, "ActivationDays", this));
      AddFeature(new CUInt32Feature(84u, "GraceDays", this));
      AddFeature(new CDateTimeFeature(100u, "ExtensionDate", this));

      AddFeature(new CECCFeature(85u, "ECC", new CECCPublicKey(), this));
      AddFeature(new CAESFeature(86u, "AES", 500u, 4u,
                                 new CAESQueryBuffer(), new CAESResponseBuffer(),
                                 new CAESQueryDemoBuffer(), new CAESResponseDemoBuffer(), this));
      ziApplicationK = iApplicationK;

      // The communicator encodes with AES under a CCommunicationKey and uses
      // CCommunicationFactory, so requests and responses are CQualaraRequest and CQualaraResponse.
      CCommunicationFactory communicationFactory = new CCommunicationFactory();
      byte[] communicationKey = new CCommunicationKey().GetBytes();
      CCommunicator communicator = new CCommunicator(new CAESEncoder(communicationKey), communicationFactory);

      CActivator activator = new CActivator(communicator);

      // Runs only after every feature has been added, so the activator and communicator receive a
      // fully populated licence.
      Initialize(activator, communicator);
    }

    /// <summary>
    /// A DemoDays value of 65535 marks a licence that activates itself on its first connection; see
    /// DoProcessFirstConnection.
    /// </summary>
    public bool IsAutoActivable()
    {
      return (Feature_DemoDays.GetKeyValue() == 65535u);
    }

    protected override void DoProcessFirstConnection()
    {
      DateTime datUTCWhen = DateTime.UtcNow;

      // A missing first-execution date means this is the very first run. That date is set, the
      // counter is reset, and auto-activable licences get an activation date equal to that same
      // moment.
      if (!Feature_FirstExecutionDate.IsDefined())
      {
        Feature_FirstExecutionDate.SetKeyValue(datUTCWhen);
        Feature_ExecutionCount.SetKeyValue(0);

        if (IsAutoActivable())
        {
          Feature_ActivationDate.SetKeyValue(datUTCWhen);
        }
      }

      Feature_LastExecutionDate.SetKeyValue(datUTCWhen);
      // This runs on every connection, after the first-run reset, so the first run ends with
      // ExecutionCount equal to 1.
      Feature_ExecutionCount.SetKeyValue(Feature_ExecutionCount.GetKeyValue() + 1);
    }

    protected override void DoConfigureRequest(CRequest Request)
    {
      // The base is called first, then the four info items that CQualaraRequest always creates are
      // filled in. The cast holds because CCommunicationFactory produces CQualaraRequest. Major is
      // sent as decimal text.
      base.DoConfigureRequest(Request);

      CQualaraRequest qualaraRequest = Request as CQualaraRequest;

      qualaraRequest.ArticleCode.Value = Feature_ArticleCode.GetKeyValue();
      qualaraRequest.Major.Value = Feature_Major.GetKeyValue().ToString();
      qualaraRequest.SoftwareCode.Value = Feature_SoftwareCode.GetKeyValue();
      qualaraRequest.LocaleCode.Value = Feature_LocaleCode.GetKeyValue();
    }

    protected override void DoConfigureResponse(CResponse Response)
    {
      base.DoConfigureResponse(Response);
    }

    public byte[] CreateActivationRequest()
    {
      return Activator.CreateActivationRequest(this);
    }

    public void Activate(byte[] bRequest, byte[] bResponse)
    {
      // Hands both buffers to the communicator with COperationActivate as the operation type. That
      // operation's Execute calls the activator's Activate with its stored code, so the same
      // checks apply as for a typed-in code.
      Communicator.ExecuteOperations<COperationActivate>(bRequest, bResponse, this);
    }

    public void Activate(string sActivationCode)
    {
      Activator.Activate(sActivationCode, this);
    }

    public byte[] CreateExtensionRequest()
    {
      return Activator.CreateExtensionRequest(this);
    }

    public void Extend(byte[] bRequest, byte[] bResponse)
    {
      // Extendability is checked before the buffers are processed. COperationExtendForever then
      // sets ActivationDays to 0 and stamps ExtensionDate, after which IsExtended is true and any
      // later call here throws.
      if (Activator.IsExtendable(this))
      {
        Communicator.ExecuteOperations<COperationExtendForever>(bRequest, bResponse, this);
      }
      else
      {
        throw new CQualaraKeyNotExtendableException();
      }
    }

    public virtual CPackageCode PackageCode
    {
      // A new code is built on every read from ApplicationK and SerialNumber. For example, with
      // K=7 and serial 42, the number is 42*M+7 before it is converted to hex.
      get
      {
        CPackageCode packageCode = new CPackageCode(ApplicationK);
        packageCode.Value = SerialNumber;

        return packageCode;
      }
    }

    public override CLicence.StateEnum GetState(DateTime datUTCWhen)
    {
      // Input that is not UTC throws, and a key that is not connected reports Disconnected before
      // any feature is read.
      if (datUTCWhen.Kind == DateTimeKind.Utc)
      {
        if (!IsKeyConnected())
        {
          return CLicence.StateEnum.Disconnected;
        }

        // An activation date takes priority over registration, and registration over demo. A day
        // count of 0 means that period has no limit.
        if (Feature_ActivationDate.IsDefined())
        {
          DateTime datActivationDate = Feature_ActivationDate.GetKeyValue();
          uint iActivationDays = Feature_ActivationDays.GetKeyValue();

          if (iActivationDays > 0)
          {
            // Example: activated on day D with 30 activation days and 10 grace days gives
            // Activated up to D+30, AfterActivationPeriod up to D+40, and
            // AfterActivationGracePeriod after that. The comparisons are strict, so the exact end
            // instant still counts as inside the period.
            DateTime datActivationTermination = datActivationDate.AddDays(iActivationDays);

            if (datActivationTermination < datUTCWhen)
            {
              uint iGraceDays = Feature_GraceDays.GetKeyValue();

              if (iGraceDays > 0)
              {
                DateTime datGraceTermination = datActivationTermination.AddDays(iGraceDays);

                if (datGraceTermination < datUTCWhen)
                {
                  return CLicence.StateEnum.AfterActivationGracePeriod;
                }

                return CLicence.StateEnum.AfterActivationPeriod;
              }

              // With no grace days, the state goes straight to AfterActivationPeriod and never
              // reaches AfterActivationGracePeriod.
              return CLicence.StateEnum.AfterActivationPeriod;
            }

            return CLicence.StateEnum.Activated;
          }

          return CLicence.StateEnum.Activated;
        }

        if (Feature_RegistrationDate.IsDefined())
        {
          DateTime datRegistrationDate = Feature_RegistrationDate.GetKeyValue();
          uint iRegistrationDays = Feature_RegistrationDays.GetKeyValue();

          if (iRegistrationDays > 0)
          {
            DateTime datRegistrationTermination = datRegistrationDate.AddDays(iRegistrationDays);

            if (datRegistrationTermination < datUTCWhen)
            {
              return CLicence.StateEnum.AfterRegistrationPeriod;
            }

            return CLicence.StateEnum.Registered;
          }

          return CLicence.StateEnum.Registered;
        }

        // The demo period is counted from the first execution date set in
        // DoProcessFirstConnection.
        if (Feature_FirstExecutionDate.IsDefined())
        {
          DateTime datFirstExecutionDate = Feature_FirstExecutionDate.GetKeyValue();
          uint iDemoDays = Feature_DemoDays.GetKeyValue();

          if (iDemoDays > 0)
          {
            DateTime datDemoTermination = datFirstExecutionDate.AddDays(iDemoDays);

            if (datDemoTermination < datUTCWhen)
            {
              return CLicence.StateEnum.AfterDemoPeriod;
            }

            return CLicence.StateEnum.Demo;
          }

          return CLicence.StateEnum.Demo;
        }

        // Reached only when a connected key has no activation, registration or first-execution
        // date.
        throw new CQualaraKeyInvalidStateException();
      }
      else
      {
        throw new CQualaraKeyInvalidOperationException("The supplied DateTime in not UTC");
      }
    }

    public bool IsExtended()
    {
      // Relies on Activator being the CActivator created in the constructor.
      return (Activator as CActivator).IsExtended(this);
    }
  }
}
