/*
 * Result codes with fixed integer values, exposed to COM through the Guid attribute.
 */
namespace BIGServer3 {
    [System.Runtime.InteropServices.GuidAttribute("8CFD8B50-18D4-40E0-BD50-E21063125E90")]
    public enum ErrorCodes : int {
        /// <summary>
        /// Every member has an explicit value, so COM callers that compare raw numbers keep
        /// working; renumbering or inserting a member changes what they receive.
        /// </summary>
        NoError = 0,
        NotLogged = 1,
        DBConnectionFailed = 2,
        InvalidCultureCode = 3,
        CryptographyError = 4,
        InvalidCommand = 5,
        IndexOutOfBounds = 6,
        HelloResponseTimeout = 7,
        AddAddressError = 8,
        /// <summary>
        /// Codes 9 through 14 are outcomes of adding an address, and only their names tell whether
        /// the address ended up added.
        /// </summary>
        AddressAdded_AlreadyExistAddedWithForce = 9,
        AddressAdded_AlreadyExistsWithSameFormat = 10,
        AddressNotAdded_AlreadyExistsNoForceRequired = 11,
        AddressAdded_DoesNotExistsBefore = 12,
        AddressNotAdded_InvalidAddress = 13,
        AddressNotAdded_InvalidDataFormat = 14,
        UnexpectedError = 15,
        SavedAsNew = 16,
        XMLFormatError = 17,
        CallingRecursiveScenarioError = 18,
        ScenarioNotFoundError = 19,
        RPN_OperandNotAssigned_Error = 20,
        RPN_EncodeTime_Error = 21,
        RPN_EncodeDate_Error = 22,
        RPN_IncorrectSyntax_Error = 23,
        RPN_IncompletSyntax_Error = 24,
        RPN_ExitKeyword_Error = 25,
        RPN_GenericException_Error = 26,
        ObjectNotAssigned = 27,
        CommandTimeout = 28,
    }
}
