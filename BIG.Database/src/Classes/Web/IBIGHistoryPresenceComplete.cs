using BIG.Static.Enum;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// Defines the <see cref="IBIGHistoryPresenceComplete" />.
    /// </summary>
    public interface IBIGHistoryPresenceComplete : IBIGHistoryPresence
    {
        #region properties

        /// <summary>
        /// Gets the Title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the Fiscal.
        /// </summary>
        string Fiscal { get; }

        /// <summary>
        /// Gets the CompanyName.
        /// </summary>
        string CompanyName { get; }

        /// <summary>
        /// Gets the ProfessionalOrder1.
        /// </summary>
        string ProfessionalOrder1 { get; }

        /// <summary>
        /// Gets the ProfessionalOrder2.
        /// </summary>
        string ProfessionalOrder2 { get; }

        /// <summary>
        /// Gets the ProfessionalOrder1City.
        /// </summary>
        string ProfessionalOrder1City { get; }

        /// <summary>
        /// Gets the ProfessionalOrder2City.
        /// </summary>
        string ProfessionalOrder2City { get; }

        /// <summary>
        /// Gets a value indicating whether Accredited.
        /// </summary>
        bool Accredited { get; }

        /// <summary>
        /// Gets a value indicating whether TrusteeRegister.
        /// </summary>
        bool TrusteeRegister { get; }

        /// <summary>
        /// Gets a value indicating whether Speaker.
        /// </summary>
        bool Speaker { get; }

        /// <summary>
        /// Gets a value indicating whether Assembly.
        /// </summary>
        bool Assembly { get; }

        /// <summary>
        /// Gets the Phone.
        /// </summary>
        string Phone { get; }

        /// <summary>
        /// Gets the EMail.
        /// </summary>
        string EMail { get; }

        /// <summary>
        /// Gets the HistoryPresence.
        /// </summary>
        BIGHistoryPresence HistoryPresence { get; }

        #endregion properties
    }
}
