/*
 * Lists KNX bus connection errors in two numbered ranges: an implicit block from 0 and an explicit
 * custom block from 1000.
 */
namespace Melveto.WCS.Package
{
	/// <summary>
	/// Errori di connessione al bus KNX
	/// </summary>
	public enum KNXConnectionError
	{
		/// <summary>
		/// DeviceNotFound is 0 and each following member takes the next integer, so
		/// NotConnectedToTheBus is 10 and UnknownErrorFromServer is 29.
		/// </summary>
		DeviceNotFound = 0,
		DeviceAlreadyOpened,
		AlreadyOpenedInDifferentMode,
		ModeNotSupported,
		OpenParametersNotUnique,
		ModeDoesNotAllowShare,
		DeviceCurrentlyNotAvailable,
		CannotOpenExclusiveBecauseAlreadyOpened,
		ConnectorNotOpened,
		LocalServiceNotSupported,
		NotConnectedToTheBus,
		ConnectionTypeIsNotSuppported,
		ConnectionOptionIsNotSupported,
		NoMoreConnections,
		DeviceNotRespond,
		ConnectionRefused,
		AddressFamilyNotSupported,
		AddressAlreadyInUse,
		AddressNotAvailable,
		NetworkDownOrNotAvailable,
		HostNotFoundOrUnreachable,
		AlreadyOpenedExclusive,
		NoMoreUniqueConnections,
		LocalServicesNotSupported,
		ServerValidationFailed,
		UserLoginFailed,
		ReceivedInvalidFrame,
		NoTunnelingAddress,
		NotAuthorized,
		UnknownErrorFromServer,

		/// <summary>
		/// Custom_ members are set explicitly from 1000, clear of the 0 to 29 block;
		/// Custom_ConnectionRefused is 1003 while ConnectionRefused is 15, so the two never compare
		/// equal.
		/// </summary>
		Custom_NotConnected = 1000,
		Custom_AutoDisconnected = 1001,
		Custom_ConnectionToDeviceDeviceAlreadyExists = 1002,
		Custom_ConnectionRefused = 1003,
		Custom_ConnectionTypeIsNotSuppported = 1004,
		Custom_ConnectionOptionIsNotSupported = 1005,
		Custom_NoMoreConnections = 1006,
		Custom_AlreadyConnected = 1007,
		Custom_ServiceNotSupportedUnexpectedly = 1008,
		Custom_WrongKeyRingPassword = 1009,
		Custom_WrongPhysicalAddress = 1010,
		Custom_KeyRingNotCompatible = 1011,
		Custom_GenericError = 1999
	}
}
