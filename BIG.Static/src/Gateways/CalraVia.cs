namespace BIG.Static.Gateways
{
  public static partial class CalraViaMyHome
  {
    /// <summary>
    /// The kind of device a CalraVia gateway serves (DEVICES.GATEWAY_KIND).
    /// </summary>
    public enum GatewayKind
    {
      Crono4 = 0,
      Building_Net = 1
    }
  }

  /// <summary>
  /// The CalraVia gateway, of the CalraViaMyHome family: the same device kinds and the same
  /// address form.
  /// </summary>
  public static class CalraVia
  {
    public enum GatewayKind
    {
      Crono4 = CalraViaMyHome.GatewayKind.Crono4,
      Building_Net = CalraViaMyHome.GatewayKind.Building_Net
    }

    public static string GenerateGenericAddressString(string propertyID)
    {
      return CalraViaMyHome.GenerateGenericAddressString(propertyID);
    }
  }

  /// <summary>
  /// The CalraViaMyHome AzureWave gateway, of the same family.
  /// </summary>
  public static class CalraViaMyHomeAzureWave
  {
    public enum GatewayKind
    {
      Crono4 = CalraViaMyHome.GatewayKind.Crono4,
      Building_Net = CalraViaMyHome.GatewayKind.Building_Net
    }

    public static string GenerateGenericAddressString(string propertyID)
    {
      return CalraViaMyHome.GenerateGenericAddressString(propertyID);
    }
  }
}
