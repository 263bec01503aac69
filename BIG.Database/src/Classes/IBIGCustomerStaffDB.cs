/*
 * Declares a stored customer staff record: personal, contact, document and company data, a photo,
 * a state, card count, group and associated user, plus the shared save and delete members. Two
 * lists hang off it, associated customer staff and free customer staff, each filled by a Load call
 * and read through a count and an index getter; associated entries can also be added and removed.
 */
using System;
using System.Drawing;
using BIGServer3;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGCustomerStaffDB
    {
        #region ***     Database properties     ***

        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        #endregion

        #region ***     Database methods     ***

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool SaveChanges(string CurrentUsernameEdit);

        bool Delete(string CurrentUsernameEdit);

        #endregion


        int IDType { get; set; }
        string Title { get; set; }
        string Surname { get; set; }
        string Name { get; set; }
        string Address { get; set; }
        string City { get; set; }
        string Province { get; set; }
        string Cap { get; set; }
        string CompanyFunction { get; set; }
        string Phone { get; set; }
        string PhonePersonal { get; set; }
        string PhoneWork { get; set; }
        string Mobile { get; set; }
        string MobilePersonal { get; set; }
        string MobileWork { get; set; }
        string Fax { get; set; }
        string FaxPersonal { get; set; }
        string FaxWork { get; set; }
        string Email { get; set; }
        string EmailPersonal { get; set; }
        string Password { get; set; }
        string EmailWork { get; set; }
        string Password2 { get; set; }
        string Vat { get; set; }
        string Fiscal { get; set; }
        string Plate1 { get; set; }
        string Plate2 { get; set; }
        string Plate3 { get; set; }
        string Plate4 { get; set; }
        DocumentType DocumentType { get; set; }
        string DocumentNumber { get; set; }
        string Nationality { get; set; }
        string Notes { get; set; }

        /// <summary>
        /// The photo is declared both as a System.Drawing Image and as an int ID, two separate
        /// settable members.
        /// </summary>
        Image Photo { get; set; }
        int IdPhoto { get; set; }
        
        CustomerStaffState State { get; set; }

        string CustomerCode { get; set; }

        string CustomerCode2 { get; set; }

        int NCards { get; set; }

        bool UseCryptographyOncustomerStaffData { get; set; }

        int IdCreatorUser { get; set; }

        DateTime CreationDate { get; set; }

        string CompanyName { get; set; }

        string OfficeName { get; set; }

        string Assignment { get; set; }

        bool ReservedAreaAccess { get; set; }

        string BirthPlace { get; set; }
        DateTime DateOfBirth { get; set; }
        string ProfessionalOrder1 { get; set; }
        string ProfessionalOrder1City { get; set; }
        string ProfessionalOrder2 { get; set; }
        string ProfessionalOrder2City { get; set; }
        bool AccreditedProfessional { get; set; }
        bool TrusteeRegister { get; set; }
        bool Speaker { get; set; }
        bool Assembly { get; set; }

        int IDCompany { get; set; }
        int SeatsNumber { get; set; }
        DateTime LastAccessDate { get; set; }
        int IDGroup { get; set; }
        string GroupName { get; set; }
        bool GroupChanged { get; set; }
        /// <summary>
        /// IDUserAssociated and UserAssociated are read-only here, so the associated user cannot be
        /// assigned through this interface.
        /// </summary>
        int IDUserAssociated { get; }
        BIGUserDB UserAssociated { get; }
        string PCName { get; set; }
        /// <summary>
        /// Re-declaring ToString in an interface adds no new burden: every class inherits
        /// object.ToString, which satisfies it unless the class provides its own.
        /// </summary>
        string ToString();

        /// <summary>
        /// Every filter has a default, so LoadNumberOfCards() alone uses OnlyValid true and the
        /// other four false; named arguments let a caller change one filter, e.g.
        /// LoadNumberOfCards(OnlyActive: true).
        /// </summary>
        void LoadNumberOfCards(bool OnlyValid = true, bool OnlyActive = false, bool OnlyNotActive = false,
            bool OnlyWritten = false, bool OnlyNotWritten = false);

        void LoadCustomerStaffAssociated();
        ICustomerStaffMinimal GetCustomerStaffAssociated(int Index);

        int CustomerStaffAssociatedCount();
        /// <summary>
        /// Add takes the concrete CustomerStaffMinimal class, while the getters return the
        /// ICustomerStaffMinimal interface.
        /// </summary>
        bool AddCustomerStaffAssociated(CustomerStaffMinimal CustomerToAdd);

        void LoadCustomerStaffFree(bool OnlyFree);
        ICustomerStaffMinimal GetCustomerStaffFree(int Index);

        int CustomerStaffFreeCount();
        /// <summary>
        /// bigServer3 is passed by ref, so the caller must pass an assignable variable and the
        /// callee may replace the reference it holds; ResetAccesses is a further flag for the
        /// removal.
        /// </summary>
        bool RemoveCustomerStaffAssociated(ref BIGServer bigServer3, CustomerStaffMinimal CustomerToAdd,bool ResetAccesses);
    }
}
