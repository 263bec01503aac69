/*
 * Determines the licence state without a native library. It reads an encrypted registration value
 * and an optional username from HKLM and decrypts the value with TripleDES under a key built from
 * fixed text, the username and the machine ID. The result is then parsed as KIND$day/month/year.
 * LoadRegistrationData is the public entry: it must resolve machineID first, from a stored
 * encrypted override or the first processor's ProcessorId, because GetLicence builds its
 * decryption salt from it. Results land in instance fields read through properties, and exceptions
 * are logged through the optional logger and otherwise swallowed.
 */
using System;
using Newtonsoft.Json;
using BIG.Static;

using BIG.Shared.Classes;
using static BIG.Static.Registry;
using static BIG.Static.Cryptography;
using System.Management;
using System.Linq;
using BIG.Static.Enum;

namespace BIG.Shared.Classes
{
    public class Licence2018
    {
        #region Private Variabili

        private String manufacturerName = "Example Vendor";
        private String manufacturerKey = "MANUFACTURER_KEY_PLACEHOLDER";

        private String applicationName = "WELBERIA2";
        private String applicationKey = "APPLICATION_KEY_PLACEHOLDER";
        private String serialID = "2.0";

        private String username = "";
        private String licenceKey = "";

        private String machineID = "";
        private bool ignoreLicence;
        private Logger bigLogger;

        private LicenceStatus licenceStatus = LicenceStatus.RegistrationUnknown;
        private bool trialVersion;
        /// <summary>
        /// Default used until GetLicence decodes a dated trial or full licence and overwrites it.
        /// </summary>
        private DateTime expirationDateLicence = new DateTime(2099, 12, 31);

        #endregion

        #region Public Property

        public bool IgnoreLicence
        {
            get { return ignoreLicence; }
            set { ignoreLicence = value; }
        }

        public bool ActiveLicence
        {
            get { return activeLicence; }
            set { activeLicence = value; }
        }
        private bool activeLicence;

        public bool TrialVersion
        {
            get { return trialVersion; }
            set { trialVersion = value; }
        }

        public String ManufacturerName
        {
            get { return manufacturerName; }
            set { manufacturerName = value; }
        }

        public String ManufacturerKey
        {
            get { return manufacturerKey; }
            set { manufacturerKey = value; }
        }

        public String ApplicationName
        {
            get { return applicationName; }
            set { applicationName = value; }
        }

        public String ApplicationKey
        {
            get { return applicationKey; }
            set { applicationKey = value; }
        }

        public String Username
        {
            get { return username; }
            set { username = value; }
        }

        public String LicenceKey
        {
            get { return licenceKey; }
            set { licenceKey = value; }
        }

        public String SerialID
        {
            get { return serialID; }
            set { serialID = value; }
        }

        public String MachineID
        {
            get { return machineID; }
        }

        public int TrialDaysLeft
        {
            get { return trialDaysLeft; }
            set { trialDaysLeft = value; }
        }
        private int trialDaysLeft;

        public int TrialRunsLeft
        {
            get { return trialRunsLeft; }
            set { trialRunsLeft = value; }
        }
        private int trialRunsLeft;

        public DateTime ExpirationDate
        {
            get { return expirationDateLicence; }
            set { expirationDateLicence = value; }
        }

        public LicenceStatus LicenceStatus
        {
            get { return licenceStatus; }
            set { licenceStatus = value; }
        }
        #endregion

        #region Costructors

        public Licence2018()
        {
            bigLogger = null;
        }

        public Licence2018(ref Logger BIGLogger)
        {
            bigLogger = BIGLogger;
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Resets both flags, then branches on the registry username: empty means the stored value
        /// is trial data, and non-empty means full licence data tied to that user. Any mismatch or
        /// parse failure leaves the licence inactive.
        /// </summary>
        private void GetLicence()
        {
            trialVersion = false;
            activeLicence = false;

            try
            {
                String[] dataLicence;

                string usernameRegistrazione = GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "Username", "", false, "HKEY_LOCAL_MACHINE");
                string encData = GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "Registration", "", false, "HKEY_LOCAL_MACHINE");
                string salt = "";
                string decData = "";

                // Trial salt omits the username; for machineID "ABC" it becomes "WELBERIAABC2.0".
                if (usernameRegistrazione == "")
                {
                    salt = "WELBERIA" + machineID + "2.0";
                    decData = DecryptMessage(CryptographyAlgorithm.TripleDES, encData, salt) ;

                    // A valid trial payload has exactly one '$' and the exact text "TRIAL" before
                    // it; anything else, including data that decrypts differently on another
                    // machine, falls to RegistrationUnknown.
                    if (decData.Split('$').Length == 2 && decData.Split('$')[0] == "TRIAL")
                    {
                        string[] vetExpData = decData.Split('$')[1].Split('/');
                        // Parts are day/month/year, so index 2 is the year and index 0 the day;
                        // fewer than three parts or a non-number throws and is caught below.
                        DateTime expiryDateTime = new DateTime(Convert.ToInt32(vetExpData[2]), Convert.ToInt32(vetExpData[1]), Convert.ToInt32(vetExpData[0]));

                        // The expiry has a midnight time of day, so the trial ends as soon as that
                        // day starts in local time.
                        if (DateTime.Now > expiryDateTime)
                        {
                            licenceStatus = LicenceStatus.TrialPeriodExpired;
                            expirationDateLicence = expiryDateTime;

                            if (bigLogger != null)
                                bigLogger.Log(99, "LICENCE INFO - Your trial period has expired! You must load Full Key.");
                        }
                        else
                        {
                            licenceStatus = LicenceStatus.TrialModeDaysExpiration;
                            activeLicence = true;
                            trialVersion = true;

                            // Convert.ToInt32 on a double rounds to the nearest integer: 2.6 days
                            // left gives 3, and 0.4 gives 0 while still active.
                            trialDaysLeft = Convert.ToInt32((expiryDateTime - DateTime.Now).TotalDays);
                            expirationDateLicence = expiryDateTime;

                            if (bigLogger != null)
                                bigLogger.Log(99, "LICENCE INFO - " + trialDaysLeft.ToString() + " day(s) remain before expiration.");
                        }
                    }
                    else
                    {
                        licenceStatus = LicenceStatus.RegistrationUnknown;
                        if (bigLogger != null)
                            bigLogger.Log(99, "LICENCE INFO - Unknown mode.");
                    }
                }
                else
                {
                    // Adding the username means the value only decrypts for the same user and
                    // machine pair.
                    salt = "WELBERIA" + usernameRegistrazione + machineID + "2.0";
                    decData = DecryptMessage(CryptographyAlgorithm.TripleDES, encData, salt);

                    // The decoded date is stored in ExpirationDate but is not compared with the
                    // current time here.
                    if (decData.Split('$').Length == 2 && decData.Split('$')[0] == "FULL")
                    {
                        activeLicence = true;

                        licenceStatus = LicenceStatus.Full;
                        // Username is updated only on the full-licence path.
                        username = usernameRegistrazione;

                        dataLicence = decData.Split('$')[1].Split('/');
                        expirationDateLicence = new DateTime(Convert.ToInt32(dataLicence[2]), Convert.ToInt32(dataLicence[1]), Convert.ToInt32(dataLicence[0]));

                        if (bigLogger != null)
                            bigLogger.Log(99, "LICENCE INFO - Registered Version.");
                    }
                    else
                    {
                        licenceStatus = LicenceStatus.RegistrationUnknown;
                        if (bigLogger != null)
                            bigLogger.Log(99, "LICENCE INFO - Unknown mode.");
                    }
                }
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "GetLicence", ex.Message);

            }

          
        }

        #endregion

        #region public functions


        /// <summary>
        /// Resolves machineID before GetLicence runs. When the ID ends up empty, GetLicence is
        /// skipped and the status becomes RegistrationError.
        /// </summary>
        public void LoadRegistrationData()
        {
            try
            {

                // A stored, encrypted machine ID takes priority over the hardware query when
                // present.
                string machineIDCryptLocal = GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "LicenceForcedMachineID", "", false, "HKEY_LOCAL_MACHINE");

                if (machineIDCryptLocal != "")
                {
                    machineID = DecryptMessage(CryptographyAlgorithm.TripleDES, machineIDCryptLocal, "MACHINE_ID_SALT_PLACEHOLDER");
                }
                else
                {

                    // Only the first processor is examined, since both the try and the catch
                    // break.
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_Processor");
                    foreach (ManagementObject share in searcher.Get())
                    {
                        try
                        {
                            machineID = share["ProcessorId"].ToString();
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (bigLogger != null)
                                bigLogger.Log(99, GetType().Name, "InitializeSS - GetProcessorID", ex.Message);

                            break;
                        }
                    }

                    if (bigLogger != null)
                        bigLogger.Log(1, "GetMachineID() = " + machineID);
                }

                // Empty when no processor was returned or the override decrypted to empty text.
                if (machineID != "")
                    GetLicence();
                else
                    licenceStatus = LicenceStatus.RegistrationError;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "LoadRegistrationData", ex.Message);

            }
        }

        #endregion
    }

}
