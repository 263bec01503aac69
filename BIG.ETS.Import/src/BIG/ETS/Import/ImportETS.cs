using System;

namespace BIG.ETS.Import
{
    /// <summary>
    /// Outcome codes for Import. OK is 1, so the default value 0 matches no named result.
    /// </summary>
    public enum ETSImportResult
    {
        OK = 1,
        MissingFilename = 2,
        MissingPassword = 3,
        InvalidFormat = 4,
        FileNotFound = 5,
        Exception = 6,
        KnxMasterNotFound = 7,
        UnknownGroupAddressStyle = 8,
        WrongPassword = 9,
        ABBSomethingError = 10,
        // Names the console's ETSImport form (037) tests for a wrong project password and for an
        // archive that cannot be opened.
        ETSHashPasswordMismatch = WrongPassword,
        FileOpenException = InvalidFormat
    }

    public interface ImportETS
    {
        string FileName { set; get; }
        string ProjectPassword { set; get; }
        string UserName { set; get; }
        string FalconGatewayInstanceGuid { set; get; }
        bool IsHotelVersion { set; get; }
        /// <summary>
        /// The result code gives the outcome, and ErrorMessage gives details when the result is not
        /// OK.
        /// </summary>
        ETSImportResult Import(out string ErrorMessage);
    }
}
