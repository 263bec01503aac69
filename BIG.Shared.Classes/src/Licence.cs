/*
 * Wraps a native licensing library through P/Invoke and turns its trial and registration results
 * into a LicenceStatus plus flags that callers read through properties. StartSerialShield is the
 * entry point. Unless IgnoreLicence is set, it runs InitializeSS to register the vendor and
 * application identity, choose the hardware basis and activate protection, then runs GetLicence to
 * classify the state. LicenceRegistration and EraseRegistration change the stored key through the
 * library and then re-run GetLicence, so the properties match the new state. All methods share the
 * instance fields, so Username, LicenceKey and SerialID must be set before StartSerialShield or
 * LicenceRegistration, and failures are only logged through the optional logger.
 */
using System;
using System.Runtime.InteropServices;
using System.Management;
using static BIG.Shared.Classes.LicenceStatus;

namespace BIG.Shared.Classes
{
	public class Licence
	{
		#region import DLL

		/// <summary>
		/// Every import below binds to this library by name with the stdcall convention, so a
		/// missing library surfaces as an exception at the first call, inside InitializeSS.
		/// </summary>
		const String DLLName = "serialshield.dll";

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern String GetMachineID();

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern int SSUser(String FullName, String Key, String SerialID);

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern bool SS_TrialExpired();


		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern bool SS_RemoveKey();

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern bool SS_IsUnlocked();

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern String SS_LicenseInfo();

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern int SS_R(String Name, String Key);

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern int SS_TrialMode();

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern String TripleDESEncrypt(String Text, String Key);

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern String TripleDESDecrypt(String Text, String Key);

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern void SS_Initialize();

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern void SetApplicationInfo(String AppName, String AppKey);

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern void Antidebugging();

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern void SS_DefaultKey(String Username, String LicenseKey, String SerialID);

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		static extern void SetHardware(bool HDD, bool CPU, bool BIOS);

		#endregion

		#region Private Variabili

		/// <summary>
		/// Vendor and application identity, passed to the library by InitializeSS; callers can
		/// override them through the properties before StartSerialShield.
		/// </summary>
		private String manufacturerName = "Example Vendor";
		private String manufacturerKey = "MANUFACTURER_KEY_PLACEHOLDER";

		private String applicationName = "WELBERIA2";
		private String applicationKey = "APPLICATION_KEY_PLACEHOLDER";
		/// <summary>
		/// Sent as SerialID to SS_DefaultKey and SSUser; StartSerialShield clears it before its
		/// automatic trial registration.
		/// </summary>
		private String serialID = "2.0";

		private String username = "";
		private String licenceKey = "";

		/// <summary>
		/// Filled by InitializeSS from the library or, if that call throws, from the first
		/// processor's ProcessorId; stays empty if both fail.
		/// </summary>
		private String machineID = "";
		/// <summary>
		/// When true, StartSerialShield never touches the library and reports an active Full
		/// licence.
		/// </summary>
		private bool ignoreLicence;
		private Logger bigLogger;
		private LicenceStatus licenceStatus = RegistrationUnknown;
		private bool trialVersion;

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

		public LicenceStatus LicenceStatus
		{
			get { return licenceStatus; }
			set { licenceStatus = value; }
		}
		#endregion

		#region Costructors

		public Licence()
		{
			// With a null logger every logging call in the class is skipped by its null check.
			bigLogger = null;
		}

		/// <summary>
		/// The ref parameter's value is copied into bigLogger, so later reassigning the caller's
		/// variable does not change the logger used here.
		/// </summary>
		public Licence( ref Logger BIGLogger )
		{
			bigLogger = BIGLogger;
		}

		#endregion

		#region Private Functions

		/// <summary>
		/// Rebuilds the state from scratch: both flags are reset first, so any path that doesn't
		/// set them leaves the licence inactive. Checks run in a fixed priority: mode 99, then
		/// expiry, then unlocked, then the trial mode code. An exception is only logged and keeps
		/// whatever status and flags were already set.
		/// </summary>
		private void GetLicence()
		{
			trialVersion = false;
			activeLicence = false;

			try
			{
				// The mode code is read once and reused by the switch below; 99 is tested before
				// expiry or unlock, so it wins over both.
				int insertResult = SS_TrialMode();

				if (insertResult == 99)
				{
					licenceStatus = SystemClockMovedBack;

					if (bigLogger != null)
						bigLogger.Log(99, "LICENCE INFO - System clock moved back.");
				}
				else
				{
					if (SS_TrialExpired())
					{
						licenceStatus = TrialPeriodExpired;

						if (bigLogger != null)
							bigLogger.Log(99, "LICENCE INFO - Your trial period has expired! You must load Full Key.");
					}
					else
					{
						// An unlocked key overrides every trial mode code, so the switch only runs
						// for locked copies.
						if (SS_IsUnlocked())
						{
							activeLicence = true;
							licenceStatus = LicenceStatus.Full;

							if (bigLogger != null)
								bigLogger.Log(99, "LICENCE INFO - Registered Version.");
						}
						else
						{
							switch (insertResult)
							{
								case -1:
									licenceStatus =RegistrationError;

									if (bigLogger != null)
										bigLogger.Log(99, "LICENCE INFO - No valid licence founded.");
									break;

								case 1:
									licenceStatus = TrialModeDaysExpiration;
									activeLicence = true;
									trialVersion = true;
									// The info text is parsed as the day count; Convert.ToInt32
									// throws on non-numeric text, and the outer catch logs it with
									// status and flags already set above.
									trialDaysLeft = Convert.ToInt32(SS_LicenseInfo());

									if (bigLogger != null)
										bigLogger.Log(99, "LICENCE INFO - " + trialDaysLeft.ToString() + " day(s) remain before expiration.");
									break;

								case 2:
									licenceStatus = TrialModeDateExpiration;
									activeLicence = true;
									trialVersion = true;
									trialDaysLeft = Convert.ToInt32(SS_LicenseInfo());

									if (bigLogger != null)
										bigLogger.Log(99, "LICENCE INFO - " + trialDaysLeft.ToString() + " day(s) remain before expiration.");
									break;

								case 3:
									licenceStatus = TrialModeRunExpiration;
									activeLicence = true;
									trialVersion = true;
									// Mode 3 counts runs, so the parsed value goes into
									// trialRunsLeft and trialDaysLeft keeps its previous value.
									trialRunsLeft = Convert.ToInt32(SS_LicenseInfo());

									if (bigLogger != null)
										bigLogger.Log(99, "LICENCE INFO - " + trialRunsLeft.ToString() + " run(s) remain before expiration.");
									break;

								// Mode 4 is an active trial with no count to read.
								case 4:
									licenceStatus = TrialModeNoExpiration;
									activeLicence = true;
									trialVersion = true;

									if (bigLogger != null)
										bigLogger.Log(99, "LICENCE INFO - Free Mode without any limitations.");
									break;

								case 5:
									licenceStatus = TrialKeyAlreadyUsed;

									if (bigLogger != null)
										bigLogger.Log(99, "LICENCE INFO - " + SS_LicenseInfo() + ".");

									// Promoted to Full only when the info text is "REGISTERED
									// VERSION" in any letter case, since ToUpper is applied;
									// otherwise the status stays TrialKeyAlreadyUsed and
									// activeLicence stays false.
									if (SS_LicenseInfo().ToUpper() == "REGISTERED VERSION")
									{
										activeLicence = true;
										licenceStatus = LicenceStatus.Full;
									}
									break;

								// Any other code, for example 0 or 6, leaves the licence inactive
								// with RegistrationUnknown.
								default:
									licenceStatus = RegistrationUnknown;

									if (bigLogger != null)
										bigLogger.Log(99, "LICENCE INFO - Unknown mode.");

									break;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				if (bigLogger != null)
					bigLogger.Log(99, GetType().Name, "GetLicence", ex.Message);
			}
		}

		/// <summary>
		/// Returns false only when a library call throws; return codes are not inspected. Identity
		/// and hardware selection are set before the default key and SS_Initialize, and the machine
		/// ID lookup has its own try so a failing GetMachineID does not abort initialization.
		/// </summary>
		private bool InitializeSS()
		{
			bool returnValue = true;

			try
			{
				SS_R(manufacturerName, manufacturerKey);
				SetApplicationInfo(applicationName, applicationKey);
				// By the parameter names HDD, CPU and BIOS, only the CPU is selected.
				SetHardware(false, true, false);


				try
				{
					machineID = GetMachineID();
				}
				catch
				{
					// Fallback takes the first processor only: both the try and the catch break,
					// so at most one processor is read, and a missing ProcessorId throws on
					// ToString and is logged.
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
				}

				// Uses the current username and serialID, so they must already hold their final
				// values here.
				SS_DefaultKey(username, "DEFAULT_LICENCE_KEY_PLACEHOLDER", serialID);

				// Attivo la protezione
				SS_Initialize();
			}
			catch (Exception ex)
			{
				returnValue = false;

				if (bigLogger != null)
					bigLogger.Log(99, GetType().Name, "InitializeSS", ex.Message);
			}

			return returnValue;
		}
		#endregion

		#region public functions

		/// <summary>
		/// Sends username, licenceKey and serialID to SSUser. Codes 1 (trial saved) and 4 (full
		/// saved) return true, and 3 (incorrect key) returns false. Any other code, for example 2,
		/// matches no case, logs nothing and keeps returnValue true. An exception returns false.
		/// </summary>
		public bool LicenceRegistration()
		{
			bool returnValue = true;

			try
			{
				if (bigLogger != null)
					bigLogger.Log(99, "LICENCE INFO - Try to save new licence information...");
				
				switch (SSUser(username, licenceKey, serialID))
				{
					case 1:
						returnValue = true;
						if (bigLogger != null)
							bigLogger.Log(99, "LICENCE INFO - Trial mode information saved.");
						break;

					case 3:
						returnValue = false;

						if (bigLogger != null)
							bigLogger.Log(99, "LICENCE INFO - Unable to register licence, incorrect key.");

						break;

					case 4:
						returnValue = true;
						if (bigLogger != null)
							bigLogger.Log(99, "LICENCE INFO - Full licence information saved.");
						break;
				}

				// Refreshes the status so the properties reflect the key just saved.
				if (returnValue )
					GetLicence();
			}
			catch (Exception ex)
			{
				returnValue = false;

				if (bigLogger != null)
					bigLogger.Log(99, GetType().Name, "LicenceRegistration", ex.Message);
			}

			return returnValue;
		}

		/// <summary>
		/// Has no try/catch, so an exception from SS_RemoveKey reaches the caller; on success the
		/// status is refreshed before the result is logged.
		/// </summary>
		public bool EraseRegistration()
		{
			if (bigLogger != null)
				bigLogger.Log(99, "LICENCE INFO - Try to erase licence information...");

			bool returnValue = SS_RemoveKey();

			if (returnValue)
				GetLicence();

			if (bigLogger != null)
			{
				if (returnValue)
				{
					bigLogger.Log(99, "LICENCE INFO - Licence information erased.");
				}
				else
				{
					bigLogger.Log(99, "LICENCE INFO - Unable to erase licence information.");
				}
			}

			return returnValue;
		}

		public void StartSerialShield()
		{
			if (!ignoreLicence)
			{
				if (InitializeSS())
				{
					// Controllo la licenza
					GetLicence();

					// No valid licence but a key supplied: the key is registered as a trial with
					// username and serialID cleared. Those fields stay empty afterwards, and the
					// outcome is read only through the status set by LicenceRegistration's own
					// GetLicence.
					if (licenceStatus == RegistrationError && licenceKey.Length > 0)
					{
						if (bigLogger != null)
							bigLogger.Log(99, "LICENCE INFO - Try to create trial period licence...");

						username = "";
						serialID = "";

						LicenceRegistration();
					}
				}
				else
				{
					// GetLicence is not called here, so activeLicence keeps its previous value,
					// false on a new instance.
					licenceStatus = RegistrationError;

					if (bigLogger != null)
						bigLogger.Log(99, "LICENCE INFO - Unable to initialize SerialShield.");
				}
			}
			else
			{
				activeLicence = true;
				licenceStatus = LicenceStatus.Full;

				if (bigLogger != null)
					bigLogger.Log(99, "LICENCE INFO - Running ignoring licence.");
			}
		}
		#endregion
	}
}
