using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum AccessControlImportableFieldByXls
    {
        NONE = 0,
        ExpirationDate = 1,
        ImportableAccreditedProfessional = 2,
        ImportableAddress = 3,
        ImportableAssembly = 4,
        ImportableBirthPlace = 5,
        ImportableCap = 6,
        ImportableCity = 7,
        ImportableCompanyFunction = 8,
        ImportableCompanyName = 9,
        ImportableCustomerStaffAssignment = 10,
        ImportableDateOfBirth = 11,
        ImportableEmailWork = 12,
        ImportableFax = 13,
        ImportableFiscal = 14,
        ImportableMobilePersonal = 15,
        ImportableMobileWork = 16,
        ImportableNationality = 17,
        ImportableOfficeName = 18,
        ImportablePhonePersonal = 19,
        ImportablePhoneWork = 20,
        ImportablePlate1 = 21,
        ImportablePlate2 = 22,
        ImportableProfessionalOrder1 = 23,
        ImportableProfessionalOrder1_City = 24,
        ImportableProfessionalOrder2 = 25,
        ImportableProfessionalOrder2_City = 26,
        ImportableProvince = 27,
        ImportableSpeaker = 28,
        ImportableTrusteeRegister = 29,
        Name = 30,
        Notes = 31,
        Notes_Gestione_Tessere = 32,
        Photo = 33,
        Plate3 = 34,
        Plate4 = 35,
        Surname = 36,
        Title = 37
    }
}
