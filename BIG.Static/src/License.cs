/*
 * Holds the string names of license claims and per-tier numeric limits on addresses and
 * environments for two product lines. The claim names are compile-time constants, while the limits
 * are plain mutable static fields. Any code can therefore change a limit at run time, and every
 * later reader sees the new value.
 */
namespace BIG.Static
{
    public static class License
    {
        #region Licensing Rules
        /// <summary>
        /// Because these are const, their values are copied into any calling assembly when it is
        /// compiled, so changing one needs those callers rebuilt too.
        /// </summary>
        public const string LICENSE_CLAIM_SOFTWARE_TYPE = "SOFTWARE_TYPE";
        public const string LICENSE_CLAIM_LICENSE_CLAIM = "LICENSE_CLAIM";
        public const string LICENSE_CLAIM_REGISTRATION_TYPE = "REGISTRATION_TYPE";
        public const string LICENSE_CLAIM_EXPIRATION_DATE = "EXPIRATION_DATE";
        /// <summary>
        /// The claim value is "TYPE", not the constant's full name, so a lookup must use this exact
        /// string.
        /// </summary>
        public const string LICENSE_CLAIM_VERSION_TYPE = "TYPE";
        public const string LICENSE_CLAIM_VERSION_VERSION = "VERSION";
        public const string LICENSE_CLAIM_MODULES = "MODULES";
        public const string LICENSE_CLAIM_ENVIRONMENT = "ENVIRONMENT";
        public const string LICENSE_CLAIM_ADDRESS = "ADDRESS";
        public const string LICENSE_CLAIM_ENVIRONMENT_ADD = "ENVIRONMENT_ADD";
        public const string LICENSE_CLAIM_ADDRESS_ADD = "ADDRESS_ADD";
        public const string LICENSE_CLAIM_UPGRADE_UID = "UPGRADE_UID";
        public const string LICENSE_CLAIM_REGISTRATION_UID = "REGISTRATION_UID";

        
        /// <summary>
        /// Address limits per tier, from 250 up to 5000; each tier at least doubles the one below
        /// it.
        /// </summary>
        public static int WELBERIA_LIMIT_ADDRESSES_MINI = 250;
        public static int WELBERIA_LIMIT_ADDRESSES_BASIC = 500;
        public static int WELBERIA_LIMIT_ADDRESSES_STANDARD = 1000;
        public static int WELBERIA_LIMIT_ADDRESSES_PROFESSIONAL = 2000;
        public static int WELBERIA_LIMIT_ADDRESSES_ENTERPRISE = 5000;
        /// <summary>
        /// Environment limits per tier, running 15, 30, 50, 100, 200.
        /// </summary>
        public static int WELBERIA_LIMIT_ENVIRONMENTS_MINI = 15;
        public static int WELBERIA_LIMIT_ENVIRONMENTS_BASIC = 30;
        public static int WELBERIA_LIMIT_ENVIRONMENTS_STANDARD = 50;
        public static int WELBERIA_LIMIT_ENVIRONMENTS_PROFESSIONAL = 100;
        public static int WELBERIA_LIMIT_ENVIRONMENTS_ENTERPRISE = 200;

        /// <summary>
        /// Only STANDARD differs from the WELBERIA environment limits: 60 here against 50.
        /// </summary>
        public static int NEMO_LIMIT_ENVIRONMENTS_MINI = 15;
        /// <summary>
        /// Apart from STANDARD, these match the environment limits above value for value.
        /// </summary>
        public static int NEMO_LIMIT_ENVIRONMENTS_BASIC = 30;
        public static int NEMO_LIMIT_ENVIRONMENTS_STANDARD = 60;
        public static int NEMO_LIMIT_ENVIRONMENTS_PROFESSIONAL = 100;
        public static int NEMO_LIMIT_ENVIRONMENTS_ENTERPRISE = 200;
        #endregion

        

       
    }
}
