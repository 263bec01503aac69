namespace BIG.Static.Enum
{
  /// <summary>
  /// Access Control Exception Type
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  public enum AccessControlException
  {
    /// <summary>
    ///  None
    /// </summary>
    None = 0,

    /// <summary>
    /// The environment handled by the Access Control System is not selected (only "1 floor" environment are supported)
    /// </summary>
    EnvironmentWithoutAccessControlSystem = 1,

    /// <summary>
    /// Update Key Oparation is not manage with this programmer
    /// </summary>
    UpdateKeyWithProgrammer = 2,

    /// <summary>
    /// The room access limit has been reached
    /// </summary>
    CustomerRoomAccessLimitReached = 3,

    /// <summary>
    /// The room access limit has been reached
    /// </summary>
    StaffRoomAccessLimitReached = 4,

    /// <summary>
    /// The room access limit has been reached
    /// </summary>
    SaflockRoomAccessLimitReached = 5,
                
    /// <summary>
    /// The common area access limit has been been reached
    /// </summary>
    SaflockCommonAreaAccessLimitReached = 6,

    /// <summary>
    /// The access list cannot contain both room and common areas access for Saflock technology( it is allowed only one of two access type)
    /// </summary>
    SaflockOnlyRoomOrCommonAccess = 7,

    /// <summary>
    /// The Access List don't match with the Access Control System
    /// </summary>
    IncompatibleAccessControlSystem = 8,

    /// <summary>
    /// The room is not found of the database
    /// </summary>
    RoomNotFound = 20,

    /// <summary>
    /// The reservation is no more available
    /// </summary>
    ReservationNotFound = 21,

    /// <summary>
    /// The parameter UID is not valid
    /// </summary>
    CardIsNotValid = 100,

    /// <summary>
    /// The card is DISABLED
    /// </summary>
    CardStateNotValid = 101,

    /// <summary>
    /// The ("1 floor") environment has not any card Templates
    /// </summary>
    CardIsNotTemplate = 102,

    /// <summary>
    /// The Card doesn't exist in the database
    /// </summary>
    CardNotFound = 103,

    /// <summary>
    /// Generic card Exception
    /// </summary>
    CardOperationGenericException = 104,

    /// <summary>
    /// The CardEnvironment doesn't exist in the database
    /// </summary>
    CardEnvironmentNotExist = 200,

    /// <summary>
    /// Generic CardEnvironment operation Exception
    /// </summary>
    CardEnvironmentOperationGenericException = 201,

    /// <summary>
    /// No Customer or Staff exist at the selected Card or Room
    /// </summary>
    CustomerStaffNotfound = 300,

    /// <summary>
    /// Customer or Staff Surname is not valid
    /// </summary>
    CustomerStaffSurnameNotValid = 301,

    /// <summary>
    /// Customer or Staff not created
    /// </summary>
    CustomerStaffNotCreated = 302,

    /// <summary>
    /// Customer or Staff Email Exist
    /// </summary>
    CustomerStaffEmailExist = 303,

    /// <summary>
    /// The ("1 floor") environment Id is not a valid on
    /// </summary>
    EnvironmentIdNotValid = 400,

    /// <summary>
    /// The ("1 floor") environment doesn't exist on the database
    /// </summary>
    EnvironmentNotFound = 401,
    // Names used by BIG.Database callers.
    CardEnvironmentError = 402,
    DBError = 403,
    CardInvalid = 404,
    ucsNONE = 405,
    NoError = 406,
    EnvironmentManufacturerNotValid = 407,
    KeyNotCompatibleWithToolbox = 408,
    CardClosedRoomEnvironmentLimitExceeded = 409,
    StaffCardClosedRoomEnvironmentLimitExceeded = 410,
    UTCAlreadyExistsClosedRoomKeyForCard = 411,
    UTCUncontrolledEnvironmentLimitExceeded = 412,
    UnknownExceptionError = 413,
    KeyToAddNotCompatible = 414,
    NOERROR = NoError,
    NOT_COMPATIBLE_CARD = 415,
    DATABASE_ERROR = 416,
    NOT_TEMPLATE_CARD = 417,
    INVALID_REQUEST = 418,
    INVALID_CARDNUMBER = 419,
    Success = 420,
    // Names used by the PMS interface (022).
    OK = NoError
  }
}
