/*
 * A request that always carries four named info items: ArticleCode, Major, SoftwareCode and
 * LocaleCode. They are created here and filled by CCRSLicence.DoConfigureRequest.
 */
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
  public class CQualaraRequest : CRequest
  {
    /// <summary>
    /// Each accessor looks an item up by the same name used when it was added in the constructor.
    /// If one side is renamed and not the other, the lookup breaks.
    /// </summary>
    public CInfoItem ArticleCode => GetInfoItem("ArticleCode");

    public CInfoItem Major => GetInfoItem("Major");

    public CInfoItem SoftwareCode => GetInfoItem("SoftwareCode");

    public CInfoItem LocaleCode => GetInfoItem("LocaleCode");

    public CQualaraRequest()
    {
      CInfoItem articleCode = new CInfoItem();
      articleCode.Name = "ArticleCode";
      articleCode.Value = "";

      CInfoItem major = new CInfoItem();
      major.Name = "Major";
      major.Value = "";

      CInfoItem softwareCode = new CInfoItem();
      softwareCode.Name = "SoftwareCode";
      softwareCode.Value = "";

      CInfoItem localeCode = new CInfoItem();
      localeCode.Name = "LocaleCode";
      localeCode.Value = "";

      // All four items are added in the constructor, so the accessors above always find them.
      AddInfoItem(articleCode);
      AddInfoItem(major);
      AddInfoItem(softwareCode);
      AddInfoItem(localeCode);
    }
  }
}
