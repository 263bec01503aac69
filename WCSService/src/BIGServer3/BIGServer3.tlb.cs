using System;
using System.Runtime.InteropServices;

namespace BIGServer3
{
    /// <summary>
    /// Priority enumeration defines the BIGServer3 priorities used in messages
    /// </summary>
    [Guid("3BF8037D-0834-4657-BC86-FDA830B52486")]
    [TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.Priority")]
    public enum Priority
    {
        /// <summary>
        /// message with system priority is managed by BIGServer3.
        /// </summary>
        prSystem = 0,
        /// <summary>
        /// message with high priority is managed by BIGServer3.
        /// </summary>
        prHigh = 1,
        /// <summary>
        /// message with alarm priority is managed by BIGServer3.
        /// </summary>
        prAlarm = 2,
        /// <summary>
        /// message with low priority is managed by BIGServer3.
        /// </summary>
        prLow = 3,
        /// <summary>
        /// message with default priority is managed by BIGServer3.
        /// </summary>
        prDefault = 255,
        /// <summary>
        /// message with priority already defined somewhere is managed by BIGServer3.
        /// </summary>
        prAsDefined = 254,
    }

    /// <summary>
    /// Result codes returned by the server; NoError is zero and every other value reports an
    /// outcome or failure.
    /// </summary>
    [Guid("8CFD8B50-18D4-40E0-BD50-E21063125E90")]
    [TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.ErrorCodes")]
    public enum ErrorCodes
    {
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
        /// Codes from AddAddressError through AddressNotAdded_InvalidDataFormat report the outcome
        /// of adding an address, and some of them mean the address was still added.
        /// </summary>
        AddressAdded_AlreadyExistAddedWithForce = 9,
        AddressAdded_AlreadyExistsWithSameFormat = 10,
        AddressNotAdded_AlreadyExistsNoForceRequired = 11,
        AddressAdded_DoesNotExistsBefore = 12,
        AddressNotAdded_InvalidAddress = 13,
        AddressNotAdded_InvalidDataFormat = 14,
        UnexpectedError = 15,
        /// <summary>
        /// Values are fixed by the type library, so they must not be renumbered or reordered.
        /// </summary>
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

    /// <summary>
    /// Tree kinds known to the server; values are fixed by the type library, so existing numbers
    /// must stay as they are.
    /// </summary>
    [Guid("C143F433-2D24-45D9-809C-790C8B3A4A98")]
    [TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.TreeKind")]
    public enum TreeKind
    {
        tkUserLoggedTree = 0,
        tkSupportTree = 1,
        tkSupportTree2 = 2,
    }
}
