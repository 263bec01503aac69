/*
 * Defines an EXTEND_FOREVER operation that removes the activation time limit of a CCRSLicence once
 * executed. It carries a UTC time and an activation code, which are hashed and serialized as ticks
 * and text, but Execute uses neither of them. After it runs, GetState reports Activated for any
 * later date, because ActivationDays is 0. CCRSLicence.Extend only runs it after the activator
 * confirms the licence is extendable.
 */
using System;
using System.Text;
using System.Xml;
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
  public sealed class COperationExtendForever : COperation
  {
    private DateTime zdatUTCWhen;

    private string zsActivationCode;

    public DateTime UTCWhen
    {
      get { return zdatUTCWhen; }
      set { zdatUTCWhen = value; }
    }

    public string ActivationCode
    {
      get { return zsActivationCode; }
      set { zsActivationCode = value; }
    }

    public override string Content
    {
      get { return "ActivationCode=[" + ActivationCode + "] Data=[" + zdatUTCWhen.ToString("dd/MM/yyyy") + "]"; }
    }

    public COperationExtendForever()
        : base("EXTEND_FOREVER")
    {
    }

    /// <summary>
    /// The hash source is the base data, then the ticks, then the activation code, matching the
    /// values written by DoSerialize.
    /// </summary>
    protected override string CreateHashSource()
    {
      StringBuilder sbHashSource = new StringBuilder();

      sbHashSource.Append(base.CreateHashSource());
      sbHashSource.Append(zdatUTCWhen.Ticks.ToString());
      sbHashSource.Append(zsActivationCode);

      return sbHashSource.ToString();
    }

    protected override void DoSerialize(XmlElement elemOperation)
    {
      base.DoSerialize(elemOperation);

      elemOperation.SetAttribute("UTCWhen", zdatUTCWhen.Ticks.ToString());
      elemOperation.SetAttribute("ActivationCode", zsActivationCode);
    }

    protected override void DoDeserialize(XmlElement elemOperation)
    {
      base.DoDeserialize(elemOperation);

      // The ticks come back as a DateTime without the UTC Kind. A missing or non-numeric attribute
      // makes long.Parse throw.
      zdatUTCWhen = new DateTime(long.Parse(elemOperation.GetAttribute("UTCWhen")));
      zsActivationCode = elemOperation.GetAttribute("ActivationCode");
    }

    protected override void Execute(CLicence Licence)
    {
      // Only a CCRSLicence has the features used below.
      CCRSLicence qualaraLicence = Licence as CCRSLicence;

      // Marco le licenze come estendibili annullando la durata delle attivazioni
      qualaraLicence.Feature_ActivationDays.SetKeyValue(0);
      // The stamp uses the current clock at execution time, not UTCWhen. Once it is set,
      // IsExtended is true and CActivator.IsExtendable refuses any further extension.
      qualaraLicence.Feature_ExtensionDate.SetKeyValue(DateTime.UtcNow);
    }
  }
}
