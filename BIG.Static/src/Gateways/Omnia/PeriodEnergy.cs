namespace BIG.Static.Gateways.Omnia
{
  // ATTENTION ! Gateway in C#  must have names of class or enum equal to Gateway created in C++ , because of ManagedLoader

  /// <summary>
  /// This is value that holds the PeriodEnergy constants
  /// </summary>
  public static class PeriodEnergy
  {
    #region Address Constants

    /// <summary>
    /// This represents the node name of the main PeriodEnergies
    /// </summary>
    public const string PERIOD_ENERGY_NODE_NAME = "PeriodEnergies";

    /// <summary>
    /// This represents the node name of the PeriodEnergy
    /// </summary>
    public const string PERIOD_ENERGY_MAIN_NODE_NAME = "PeriodEnergy";

    /// <summary>
    /// This represents the lower node name of the PeriodEnergies
    /// </summary>
    public const string PERIOD_ENERGY_LOWER_NODE_NAME = "Value";

    /// <summary>
    /// This represents the node name of the PeriodEnergyGroups
    /// </summary>
    public const string PERIOD_ENERGY_GROUP_MAIN_NODE_NAME = "PeriodEnergyGroup";

    #endregion Address Constants

    #region Static Method

    /// <summary>
    /// This method generates an address of PeriodEnergyGroup given the ending part and IDEnergyGroup
    /// </summary>
    /// <returns></returns>
    public static string GetPeriodEnergyGroupAddress(int IDEnergyGroup)
    {
      // For example, 7 gives "PeriodEnergyGroup/7/Value". The segments are literals, so changing
      // PERIOD_ENERGY_GROUP_MAIN_NODE_NAME or PERIOD_ENERGY_LOWER_NODE_NAME does not change this
      // string.
      return "PeriodEnergyGroup/" + IDEnergyGroup.ToString() + "/Value";
    }
    #endregion Static Method
  }
}
