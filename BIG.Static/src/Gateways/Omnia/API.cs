namespace BIG.Static.Gateways.Omnia
{
  // ATTENTION ! Gateway in C#  must have names of class or enum equal to Gateway created in C++ , because of ManagedLoader

  /// <summary>
  /// This is value that holds the API constants
  /// </summary>
  public class API
  {
    #region Address Constants
    /// <summary>
    /// This represents the node name of the API
    /// </summary>
    public const string API_MAIN_NODE_NAME = "API";
    #endregion
  }
}
