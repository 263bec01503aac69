/*
 * Packs a serial number and a K value into one 64-bit number, shown as hex text in CCode's
 * normalized form. The serial is multiplied by M, which is 2^64 divided by 100000, and K is added
 * as the remainder. Parsing reverses this and recovers both parts. CreateActivationCode hashes the
 * text form to produce the matching CActivationCode.
 */
using System;
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
  public class CPackageCode : CCode<UInt64>
  {
    public CPackageCode()
      : this(0)
    {
    }

    public CPackageCode(uint iK)
      : base(16, 4)
    {
      // Math.Pow works in double, so M is 2^64/100000 truncated, which is 184467440737095. Every
      // uint K is below that value.
      ziM = (UInt64)(Math.Pow(2, 64) / ziSerialMax);

      if (iK < ziM)
      {
        ziK = iK;
      }
      else
      {
        throw new CSafeNetInvalidOperationException("Wrong (M,K) definition");
      }
    }

    public UInt64 M => ziM;

    public uint K => ziK;

    protected override string GetTextValue(UInt64 lValue)
    {
      UInt64 lPreprocessValue = PreprocessValue(lValue);
      string sConvertedValue = ConvertToString(lPreprocessValue);
      return Normalize(sConvertedValue);
    }

    protected override UInt64 ParseTextValue(string sTextValue)
    {
      if (IsTextValueValid(sTextValue))
      {
        string sConvertedValue = Denormalize(sTextValue);
        UInt64 lValue = ConvertFromString(sConvertedValue);

        // Example: K=7 and serial 42 give n=42*M+7. Then n%M is 7 and (n-7)/M is 42. Parsing
        // replaces this object's K with the value it recovers.
        ziK = (uint)(lValue % ziM);

        return (lValue - ziK) / ziM;
      }

      // Text that fails IsTextValueValid gives 0 instead of throwing.
      return 0;
    }

    protected override UInt64 PreprocessValue(UInt64 Value)
    {
      return ((Value * ziM) + ziK);
    }

    protected override string ConvertToString(UInt64 Value)
    {
      // The cast to long means values at or above 2^63 print as 16 two's-complement hex digits,
      // which still fits the 16-character limit in Normalize.
      return Convert.ToString((long)Value, 16);
    }

    protected override UInt64 ConvertFromString(string sTextValue)
    {
      return Convert.ToUInt64(sTextValue, 16);
    }

    public virtual CActivationCode CreateActivationCode()
    {
      // Returns null when the current value is invalid. Callers such as CActivator.Activate read
      // TextValue on the result directly.
      if (IsValueValid(Value))
      {
        CHasher oHasher = new CHasher();
        string sHashValue = oHasher.CreateHashCode(TextValue);

        CActivationCode oActivationCode = new CActivationCode();

        oActivationCode.Value = sHashValue;

        return oActivationCode;
      }

      return null;
    }

    protected override string Normalize(string sDenormalizedTextValue)
    {
      if (sDenormalizedTextValue.Length <= 16)
      {
        return base.Normalize(sDenormalizedTextValue);
      }

      throw new CLicencingInvalidOperationException("PackageCode : DenormalizedTextValue=[" + sDenormalizedTextValue + "] Error. Must be 16 character wide.");
    }

    uint ziK;

    readonly UInt64 ziM;

    readonly UInt64 ziSerialMax = 100000;
  }
}
