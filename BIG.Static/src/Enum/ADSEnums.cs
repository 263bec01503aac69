namespace BIG.Static.Enum
{
  /// <summary>
  /// Contains the results of an operation done by the ADS importer
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  public enum ADSImportResult
  {
    /// <summary>
    /// Nothing
    /// </summary>
    Nothing = 0,

    /// <summary>
    /// The operation started
    /// </summary>
    Started = 1,

    /// <summary>
    /// The Operation finished successfully
    /// </summary>
    Success = 2,

    /// <summary>
    /// The operation finished with error(s)
    /// </summary>
    Error = 3,
  }

  /// <summary>
  /// Contains the ADS operation errors that can be encountred
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  public enum ADSImporterError
  {
    /// <summary>
    /// No Error
    /// </summary>
    NoError = 0,

    /// <summary>
    /// Exception while handling the settings
    /// </summary>
    Exception = 1,

    /// <summary>
    /// The device requested was nout found in the building's database
    /// </summary>
    DeviceNotFound = 2,

    /// <summary>
    /// Error while creating folders
    /// </summary>
    ErrorCreatingFolder = 3,

    /// <summary>
    /// Error while creating addresses
    /// </summary>
    ErrorCreatingAddress = 4,
  }
}
