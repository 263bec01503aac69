/*
 * Defines an ACTIVATION_REQUEST operation that CActivator fills with the package code text and the
 * current UTC time when it asks for activation. Its hash source and its XML attributes both carry
 * the time as ticks plus the package code. Execute does nothing, so processing this operation
 * leaves the licence unchanged.
 */
using System;
using System.Text;
using System.Xml;
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
  public sealed class COperationActivationRequest : COperation
  {
    private DateTime zdatUTCWhen;

    private string zsPackageCode;

    public DateTime UTCWhen
    {
      get { return zdatUTCWhen; }
      set { zdatUTCWhen = value; }
    }

    public string PackageCode
    {
      get { return zsPackageCode; }
      set { zsPackageCode = value; }
    }

    public override string Content
    {
      // Shows only the day, in day/month/year order, so two requests from the same day look alike
      // here even though their ticks differ.
      get { return "PackageCode=[" + PackageCode + "] Data=[" + zdatUTCWhen.ToString("dd/MM/yyyy") + "]"; }
    }

    public COperationActivationRequest()
      : base("ACTIVATION_REQUEST")
    {
    }

    /// <summary>
    /// The hash source is the base data, then the ticks, then the package code; the time is stored
    /// in the same tick form when serialized.
    /// </summary>
    protected override string CreateHashSource()
    {
      StringBuilder sbHashSource = new StringBuilder();

      sbHashSource.Append(base.CreateHashSource());
      sbHashSource.Append(zdatUTCWhen.Ticks.ToString());
      sbHashSource.Append(zsPackageCode);

      return sbHashSource.ToString();
    }

    protected override void DoSerialize(XmlElement elemOperation)
    {
      base.DoSerialize(elemOperation);

      elemOperation.SetAttribute("UTCWhen", zdatUTCWhen.Ticks.ToString());

      elemOperation.SetAttribute("PackageCode", zsPackageCode);
    }

    protected override void DoDeserialize(XmlElement elemOperation)
    {
      base.DoDeserialize(elemOperation);

      // The ticks come back as a DateTime without the UTC Kind. A missing or non-numeric UTCWhen
      // attribute makes long.Parse throw.
      zdatUTCWhen = new DateTime(long.Parse(elemOperation.GetAttribute("UTCWhen")));

      zsPackageCode = elemOperation.GetAttribute("PackageCode");
    }

    protected override void Execute(CLicence Licence)
    {
    }
  }
}
