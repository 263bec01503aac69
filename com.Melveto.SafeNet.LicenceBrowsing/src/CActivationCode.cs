/*
 * Holds a string code using the same (16, 4) base settings as CPackageCode. The text form is the
 * normalized value, and parsing only reverses that normalization, with no other conversion.
 */
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
  public class CActivationCode : CCode<string>
  {
    public CActivationCode()
      : base(16, 4)
    {
    }

    protected override string GetTextValue(string sValue)
    {
      return Normalize(sValue);
    }

    protected override string ParseTextValue(string sTextValue)
    {
      return Denormalize(sTextValue);
    }

    protected override string ConvertFromString(string sTextValue)
    {
      return sTextValue;
    }
  }
}
