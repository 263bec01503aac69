/*
 * Turns values of the licensing, data-format, priority, guest, reservation, user-permission,
 * audit-log and access-control enums into strings, with one static method per enum. Every method
 * has the same shape: it seeds a local result, runs one switch over the value that either assigns
 * that local or throws, and returns the local after the switch, so no case returns directly. The
 * class holds no fields, so no call depends on an earlier one and the methods can be called in any
 * order. The five audit-log methods each label one level of a hierarchy whose member names carry
 * the parent level as a prefix, as Section.AccessControl_Cards sits under Area.AccessControl, and
 * each method reads only its own level. Several labels repeat across levels and methods, so a text
 * alone does not always identify the value that produced it.
 */
using System;
using System.Linq;

namespace BIG.Static
{
    /// <summary>
    /// Static lookups from the suite's enums to display and key text. Methods differ in how they
    /// treat an unlisted value: some throw ArgumentException, some return a fixed fallback text,
    /// and some return "". The methods taking UserLanguage pick Italian or English at run time,
    /// while the others return one fixed language.
    /// </summary>
    public static class EnumToString
    {
        /// <summary>
        /// Maps a registration type to its key text. The mapping is not one-to-one: two members
        /// share one string, and any unlisted value throws instead of returning a fallback.
        /// </summary>
        public static string EnumRegistrationKeyAsString(global::BIG.Static.Enum.License.RegistrationType RegistrationType)
        {
            // The empty seed only satisfies definite assignment. Trial sets "TRIAL", Full and OEM
            // set "FULL", and the default throws, so no call returns "". For example,
            // RegistrationType.OEM skips the Trial case, reaches the body it shares with Full,
            // sets "FULL" and breaks to the return.
            string out_var = "";

            // C# compares enum cases by their underlying numeric value, so an integer cast to
            // RegistrationType that equals a listed member's value behaves exactly like that
            // member, and any other integer goes to the default and throws.
            switch (RegistrationType)
            {
                case global::BIG.Static.Enum.License.RegistrationType.Trial:
                    out_var = "TRIAL";
                    break;


                // Stacking two case labels on one body is the only fall-through C# allows, and the
                // body runs for either value. Giving OEM its own text needs the labels split and a
                // second body that ends with break.
                case global::BIG.Static.Enum.License.RegistrationType.Full:
                // Full and OEM both produce "FULL". The text alone cannot tell them apart, so a
                // caller that parses it back gets one value for both.
                case global::BIG.Static.Enum.License.RegistrationType.OEM:

                    out_var = "FULL";
                    break;

                // Adding a RegistrationType member without adding a case here makes this method
                // throw for that member instead of returning text, so the enum and this switch
                // have to change together.
                default:
                    // The exception message is only the digit "2" and carries no parameter name.
                    // Each of the four throwing methods uses a different digit, so the message
                    // tells which mapping rejected the value.
                    throw new ArgumentException(2.ToString());
            }


            // Reached only through the two assigning cases, so the result is "TRIAL" or "FULL"; a
            // value that reaches the default never gets this far, because the throw leaves the
            // method first.
            return out_var;
        }

        /// <summary>
        /// Maps a licence type to its key text. Every listed value sets the result and every other
        /// value throws, so the "-" initial value is never what the method returns.
        /// </summary>
        public static string EnumTypeKeyAsString(global::BIG.Static.Enum.License.LicenceType LicenseType)
        {
            string out_var = "-";

            // Each of the four texts is the member name in upper case, so Bems gives "BEMS". Hotel
            // gives "HOTEL", the same text EnumModulesKeyAsString returns for ModuleType.Hotel, so
            // a key token "HOTEL" does not by itself say which of the two enums produced it.
            switch (LicenseType)
            {
                case global::BIG.Static.Enum.License.LicenceType.Access:
                    out_var = "ACCESS";
                    break;

                case global::BIG.Static.Enum.License.LicenceType.Hotel:
                    out_var = "HOTEL";
                    break;

                case global::BIG.Static.Enum.License.LicenceType.Bems:
                    out_var = "BEMS";
                    break;

                case global::BIG.Static.Enum.License.LicenceType.Building:
                    out_var = "BUILDING";
                    break;
                // An integer cast to LicenceType that matches no listed member arrives here and
                // throws ArgumentException with message "3", so a caller converting stored numbers
                // has to catch the exception or check the value before calling.
                default:
                    // Same convention as the registration mapping: the message is only a digit,
                    // here "3", distinct from the other mappings.
                    throw new ArgumentException(3.ToString());
            }


            // Reached only after an assigning case, so one of the four upper-case texts comes
            // back. For LicenceType.Access the first case sets "ACCESS", breaks, and this line
            // returns it.
            return out_var;
        }
        /// <summary>
        /// Maps a licence version to its key text. Seven versions are listed, and any other value,
        /// including an integer cast to the enum, throws.
        /// </summary>
        public static string EnumVersionTypeKeyAsString(global::BIG.Static.Enum.License.LicenceVersion LicenseVersion)
        {
            // As in the licence-type mapping, this "-" is overwritten by every listed case while
            // the default throws, so changing the seed has no effect on any returned value.
            string out_var = "-";

            // Every text is the member name in upper case, for example Professional gives
            // "PROFESSIONAL". For these seven members Enum.ToString().ToUpperInvariant() would
            // give the same strings, which does not hold in the module mapping below, where
            // several texts differ from their names.
            switch (LicenseVersion)
            {
                case global::BIG.Static.Enum.License.LicenceVersion.Free:
                    out_var = "FREE";
                    break;

                case global::BIG.Static.Enum.License.LicenceVersion.Mini:
                    out_var = "MINI";
                    break;

                case global::BIG.Static.Enum.License.LicenceVersion.Basic:
                    out_var = "BASIC";
                    break;

                case global::BIG.Static.Enum.License.LicenceVersion.Standard:
                    out_var = "STANDARD";
                    break;

                case global::BIG.Static.Enum.License.LicenceVersion.Professional:
                    out_var = "PROFESSIONAL";
                    break;

                case global::BIG.Static.Enum.License.LicenceVersion.Enterprise:
                    out_var = "ENTERPRISE";
                    break;

                case global::BIG.Static.Enum.License.LicenceVersion.Custom:
                    out_var = "CUSTOM";
                    break;

                // Custom has its own case above and is not a catch-all, so only values outside the
                // seven listed members reach this throw.
                default:
                    // The message is only the digit "4".
                    throw new ArgumentException(4.ToString());

            }


            // One of seven upper-case texts; never the "-" seed, since every path that reaches
            // this line has passed through an assigning case.
            return out_var;
        }
        /// <summary>
        /// Maps a module to its key text. The strings are not always the enum member names, so
        /// Enum.ToString cannot stand in for this switch without changing the output.
        /// </summary>
        public static string EnumModulesKeyAsString(global::BIG.Static.Enum.License.ModuleType Module)
        {
            // As in the other key mappings, "" is only a seed: each listed module assigns
            // non-empty text and the default throws, so an empty key text never leaves this
            // method.
            string out_var = "";
            // Every case ends with break, so the order of the cases does not affect the result.
            // What does matter is the exact spelling and casing of each string, because texts that
            // differ only in case are unequal under an ordinal comparison.
            switch (Module)
            {

                // The text differs from the member name: RemoveModules gives
                // "REMOVEACTIVEMODULES". Likewise AddedGateway gives "ADDEDGATEWAYS",
                // PlateRecognization gives "PLATERECOGNITION", EmegencyLamp gives "EMERGENCYLAMP"
                // and Sercurity gives "SECURITY".
                case global::BIG.Static.Enum.License.ModuleType.RemoveModules:
                    // For the five renamed members, Enum.Parse with ignoreCase cannot turn the
                    // text back into the value, because the text is not the member name in any
                    // casing. For the other members it can: "HOTEL" parses to Hotel and "ModBus"
                    // to Modbus once case is ignored.
                    out_var = "REMOVEACTIVEMODULES";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.HospitalCall:
                    out_var = "HOSPITALCALL";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Hotel:
                    out_var = "HOTEL";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Fidelio:
                    out_var = "FIDELIO";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Sip:
                    out_var = "SIP";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.SimonVoss:
                    out_var = "SIMONVOSS";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Saflock:
                    out_var = "SAFLOCK";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Salto:
                    out_var = "SALTO";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.EmegencyLamp:
                    out_var = "EMERGENCYLAMP";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Gsm:
                    out_var = "GSM";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Intesis:
                    out_var = "INTESIS";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Bluewave:
                    out_var = "BLUEWAVE";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.AddedGateway:
                    out_var = "ADDEDGATEWAYS";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.PlateRecognization:
                    out_var = "PLATERECOGNITION";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Lora:
                    out_var = "LORA";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Ads:
                    out_var = "ADS";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Dahua:
                    out_var = "DAHUA";
                    break;
                // Unlike the upper-case strings above, "Network", "ModBus" and "MBus" are mixed
                // case. Any case-sensitive comparison against these values needs the exact casing
                // kept.
                case global::BIG.Static.Enum.License.ModuleType.Network:
                    out_var = "Network";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Knx:
                    out_var = "KNX";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Modbus:
                    out_var = "ModBus";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Mbus:
                    out_var = "MBus";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Sercurity:
                    out_var = "SECURITY";
                    break;
                case global::BIG.Static.Enum.License.ModuleType.Lutron:
                    out_var = "LUTRON";
                    break;
                // A ModuleType member added without a case here lands on this default and throws
                // "5", so key text for a new module needs a new case before the first call that
                // passes it.
                default:
                    // The message is only the digit "5".
                    throw new ArgumentException(5.ToString());
            }
            // Reaching this line means a case matched, so the text is one of the listed key texts.
            // For ModuleType.Lora the matching case sets "LORA" and breaks straight to this
            // return.
            return out_var;

        }
        /// <summary>
        /// Maps a key-generator error code to an Italian message. Only NO_EXCEPTION yields "", so
        /// an empty result means no error. Any value without a case, known or not, gets the generic
        /// message instead of throwing, unlike the licence mappings above.
        /// </summary>
        public static string EnumExceptionKeyAsString(global::BIG.Static.Enum.License.KeyGeneratorException Exception)
        {
            // NO_EXCEPTION assigns the same "" as this seed and the default assigns the generic
            // message, so every path sets out_var explicitly before the return.
            string out_var = "";
            switch (Exception)
            {
                // Empty text is the "no error" result. Callers testing for an empty string depend
                // on this case staying empty.
                case global::BIG.Static.Enum.License.KeyGeneratorException.NO_EXCEPTION:
                    // Removing this case would not keep the result empty: NO_EXCEPTION would fall
                    // to the default and return "Eccezione non specificata", and a caller testing
                    // for "" would then report an error on success.
                    out_var = "";
                    break;

                case global::BIG.Static.Enum.License.KeyGeneratorException.INVALID_PARAMETER:
                    // All messages are fixed Italian sentences and the method takes no language
                    // parameter, unlike the audit-log methods further down, so a user interface in
                    // another language shows them exactly as written.
                    out_var = "Un parametro è stato passato con un valore inammissiblie";
                    break;

                // These four codes describe the same kinds of input that the four throwing
                // mappings above reject: registration, version, licence type and module. Nothing
                // in this class turns one of those ArgumentExceptions into these codes; a caller
                // that wants these messages has to make that translation itself.
                case global::BIG.Static.Enum.License.KeyGeneratorException.REGISTRATION_NOT_RECOGNIZED:
                    out_var = "E' stato fatto riferimento ad una tipologia di registrazione non esistente";
                    break;
                case global::BIG.Static.Enum.License.KeyGeneratorException.VERSION_NOT_RECOGNIZED:
                    out_var = "E' stato fatto riferimento ad una versione non esistente";
                    break;
                case global::BIG.Static.Enum.License.KeyGeneratorException.LICENSE_NOT_RECOGNIZED:
                    out_var = "E' stato fatto riferimento ad una tipologia di licenza non esistente";
                    break;
                case global::BIG.Static.Enum.License.KeyGeneratorException.MODULE_NOT_REC:
                    out_var = "E' stato fatto riferimento ad una tipologia di modulo aggiuntivo non esistente";
                    break;
                case global::BIG.Static.Enum.License.KeyGeneratorException.KEY_NOT_GENERATED:
                    out_var = "Errore nella generazione della chiave.";
                    break;
                case global::BIG.Static.Enum.License.KeyGeneratorException.EXCEPTION_IN_EXCEPTION:
                    out_var = "Un ecceczione nella gestione dell'eccezione?";
                    break;
                case global::BIG.Static.Enum.License.KeyGeneratorException.LICENSE_NOT_ENCRYPTED:
                    // The two licence codes get different messages, one for generation with
                    // encryption and one for extraction with decryption, so the text tells which
                    // direction failed.
                    out_var = "Errore nella generazione (cifratura) della licenza";
                    break;

                case global::BIG.Static.Enum.License.KeyGeneratorException.LICENSE_NOT_DECRYPTED:
                    out_var = "Errore nella estrazione (decifratura) della licenza";
                    break;

                // Catches values outside the listed cases, including integers cast to the enum, so
                // this method never throws and never returns "" for them.
                default:
                    out_var = "Eccezione non specificata";
                    break;

            }
            // Returns "" only for NO_EXCEPTION and non-empty text for every other value, so
            // string.IsNullOrEmpty on the result works as a test for success.
            return out_var;
        }

        /// <summary>
        /// Maps a data format to its upper-case name. Multi-word formats use an underscore, e.g.
        /// ByteArray gives "BYTE_ARRAY" and DateTime gives "DATE_TIME".
        /// </summary>
        public static string HiLevelDataFormatAsString(global::BIG.Static.Enum.HiLevelDataFormat HiLevelDataFormat)
        {
            // Every case and the default assign non-empty text, so this seed is never returned and
            // the method neither throws nor returns "".
            string out_var = "";

            switch (HiLevelDataFormat)
            {
                case global::BIG.Static.Enum.HiLevelDataFormat.Boolean:
                    out_var = "BOOLEAN";
                    break;
                case global::BIG.Static.Enum.HiLevelDataFormat.ByteArray:
                    out_var = "BYTE_ARRAY";
                    break;
                case global::BIG.Static.Enum.HiLevelDataFormat.Char:
                    out_var = "CHAR";
                    break;
                case global::BIG.Static.Enum.HiLevelDataFormat.Date:
                    // "DATE", "TIME" and "DATE_TIME" are three separate texts. A caller matching
                    // with StartsWith("DATE") would catch both Date and DateTime, so an exact
                    // comparison is needed to tell them apart.
                    out_var = "DATE";
                    break;
                case global::BIG.Static.Enum.HiLevelDataFormat.DateTime:
                    out_var = "DATE_TIME";
                    break;
                case global::BIG.Static.Enum.HiLevelDataFormat.Float:
                    out_var = "FLOAT";
                    break;
                case global::BIG.Static.Enum.HiLevelDataFormat.Integer:
                    out_var = "INTEGER";
                    break;
                case global::BIG.Static.Enum.HiLevelDataFormat.String:
                    out_var = "STRING";
                    break;
                case global::BIG.Static.Enum.HiLevelDataFormat.Time:
                    out_var = "TIME";
                    break;
                case global::BIG.Static.Enum.HiLevelDataFormat.Unknown:
                    out_var = "UNKNOWN";
                    break;
                case global::BIG.Static.Enum.HiLevelDataFormat.XML:
                    // XML is the only listed member whose text equals its name unchanged, since it
                    // is already upper case and a single word.
                    out_var = "XML";
                    break;
                // Values without a case fall back to "STRING", not "UNKNOWN". An out-of-range
                // value is therefore indistinguishable from HiLevelDataFormat.String in the
                // output. Only the Unknown member itself produces "UNKNOWN".
                default:
                    out_var = "STRING";
                    break;
            }

            // The result is one of the eleven texts above, with the default reusing "STRING". For
            // HiLevelDataFormat.Float the matching case sets "FLOAT" and breaks to this line.
            return out_var;
        }

        /// <summary>
        /// Maps a priority to a short name without the "Priority" prefix, e.g.
        /// PriorityGatewayDefined gives "GatewayDefined".
        /// </summary>
        public static string PriorityAsString(global::BIG.Static.Enum.Priority Priority)
        {
            // Every case and the default assign text, so "" never comes back and nothing is
            // thrown.
            string out_var = "";

            // Each listed text is the member name without its leading "Priority", which is eight
            // characters long, so for listed values the result equals
            // Priority.ToString().Substring(8): "PriorityAlarm" minus its first eight characters
            // is "Alarm". An unlisted value has no such name and gets "Low" from the default
            // instead.
            switch (Priority)
            {
                case global::BIG.Static.Enum.Priority.PriorityAlarm:
                    out_var = "Alarm";
                    break;

                case global::BIG.Static.Enum.Priority.PriorityDefault:
                    out_var = "Default";
                    break;

                case global::BIG.Static.Enum.Priority.PriorityGatewayDefined:
                    out_var = "GatewayDefined";
                    break;

                case global::BIG.Static.Enum.Priority.PriorityHigh:
                    out_var = "High";
                    break;

                case global::BIG.Static.Enum.Priority.PriorityLow:
                    out_var = "Low";
                    break;

                case global::BIG.Static.Enum.Priority.PrioritySystem:
                    out_var = "System";
                    break;

                // Values without a case display as "Low", the same text as PriorityLow. An
                // unrecognised priority therefore reads as the lowest one rather than as an error.
                default:
                    out_var = "Low";
                    break;
            }

            // One of six short names. "Low" is the only one that can also stand for an unlisted
            // value, so a "Low" result does not prove the input was PriorityLow.
            return out_var;
        }

        /// <summary>
        /// Maps a guest or staff state to fixed Italian text. There is no language parameter, so
        /// the output is Italian whatever the user's language.
        /// </summary>
        public static string CustomerStaffStateAsString(global::BIG.Static.Enum.CustomerStaffState Value)
        {
            string out_var = "";

            // The cases are ordered by their Italian text, Archivio, Attivo, Autorizzato and so
            // on, rather than by member name. The order does not change the result, since every
            // case ends with break.
            switch (Value)
            {
                case global::BIG.Static.Enum.CustomerStaffState.Archived:
                    // Archived gives "Archivio", the same text as ReservationState.Archived, so an
                    // archived guest and an archived reservation display identically.
                    out_var = "Archivio";
                    break;

                case global::BIG.Static.Enum.CustomerStaffState.Active:
                    out_var = "Attivo";
                    break;

                case global::BIG.Static.Enum.CustomerStaffState.Authorized:
                    out_var = "Autorizzato";
                    break;

                case global::BIG.Static.Enum.CustomerStaffState.Blocked:
                    out_var = "Bloccato";
                    break;

                case global::BIG.Static.Enum.CustomerStaffState.CheckIn:
                    // This "Check-In" has an upper-case I, while the audit-log action for check-in
                    // returns "Check-in", so the two texts are not equal under an ordinal
                    // comparison.
                    out_var = "Check-In";
                    break;

                case global::BIG.Static.Enum.CustomerStaffState.Incoming:
                    out_var = "In Arrivo";
                    break;

                case global::BIG.Static.Enum.CustomerStaffState.Outgoing:
                    out_var = "In Partenza";
                    break;

                case global::BIG.Static.Enum.CustomerStaffState.NotArrived:
                    out_var = "Non Arrivato";
                    break;

                case global::BIG.Static.Enum.CustomerStaffState.Overtime:
                    // Overtime and Check-In keep English words in an otherwise Italian list, and
                    // with no language parameter every user sees them that way.
                    out_var = "Overtime";
                    break;

                case global::BIG.Static.Enum.CustomerStaffState.Booked:
                    out_var = "Prenotato";
                    break;
            }

            // There is no default case: a state not listed above returns "" rather than throwing.
            return out_var;
        }
        /// <summary>
        /// Maps a reservation state to fixed Italian text in the feminine form, e.g. Booked gives
        /// "Prenotata" where CustomerStaffState.Booked gives "Prenotato". Unlisted values return
        /// "".
        /// </summary>
        public static string ReservationStateAsString(global::BIG.Static.Enum.ReservationState Value)
        {
            string out_var = "";

            // Six states are listed, again in the alphabetical order of their Italian texts. Of
            // the member names shared with CustomerStaffState, Archived and CheckIn give identical
            // texts in both methods, and only Booked differs.
            switch (Value)
            {
                case global::BIG.Static.Enum.ReservationState.Archived:
                    out_var = "Archivio";
                    break;

                case global::BIG.Static.Enum.ReservationState.Assigned:
                    out_var = "Assegnata";
                    break;

                case global::BIG.Static.Enum.ReservationState.CheckIn:
                    out_var = "Check-In";
                    break;

                case global::BIG.Static.Enum.ReservationState.Maintenance:
                    out_var = "Manutenzione";
                    break;

                case global::BIG.Static.Enum.ReservationState.Booked:
                    out_var = "Prenotata";
                    break;

                case global::BIG.Static.Enum.ReservationState.Temporary:
                    out_var = "Temporanea";
                    break;
            }

            // None of the six listed texts is empty, so "" reliably marks a state without a case.
            return out_var;
        }

        /// <summary>
        /// Maps a user permission to text identical to its member name. There is no default case,
        /// so an unlisted value returns "".
        /// </summary>
        public static string UserFunctionAsString(global::BIG.Static.Enum.UserFunction Value)
        {
            string out_var = "";

            // Each case returns the member's own name, so for listed values the result equals
            // Value.ToString(). The two differ for a value with no case: Enum.ToString gives
            // non-empty text, such as the number, while this method gives "".
            switch (Value)
            {
                case global::BIG.Static.Enum.UserFunction.AdministrationSection:
                    out_var = "AdministrationSection";
                    break;

                case global::BIG.Static.Enum.UserFunction.AlarmLists:
                    out_var = "AlarmLists";
                    break;

                case global::BIG.Static.Enum.UserFunction.AlarmsResolution:
                    out_var = "AlarmsResolution";
                    break;

                case global::BIG.Static.Enum.UserFunction.BackupRestore:
                    out_var = "BackupRestore";
                    break;

                case global::BIG.Static.Enum.UserFunction.BusConnectionParameters:
                    out_var = "BusConnectionParameters";
                    break;

                case global::BIG.Static.Enum.UserFunction.ChangePassword:
                    out_var = "ChangePassword";
                    break;

                case global::BIG.Static.Enum.UserFunction.ControlDevices:
                    out_var = "ControlDevices";
                    break;

                case global::BIG.Static.Enum.UserFunction.ControlMaster:
                    out_var = "ControlMaster";
                    break;

                case global::BIG.Static.Enum.UserFunction.ETSConfiguration:
                    out_var = "ETSConfiguration";
                    break;

                case global::BIG.Static.Enum.UserFunction.EventsLists:
                    out_var = "EventsLists";
                    break;

                case global::BIG.Static.Enum.UserFunction.GeneralSettings:
                    out_var = "GeneralSettings";
                    break;

                case global::BIG.Static.Enum.UserFunction.GeneralSettingsCustomization:
                    // This text begins with the text for GeneralSettings, so a StartsWith or
                    // Contains test for "GeneralSettings" matches both permissions; only an exact
                    // comparison separates them.
                    out_var = "GeneralSettingsCustomization";
                    break;

                case global::BIG.Static.Enum.UserFunction.ReceptionSection:
                    out_var = "ReceptionSection";
                    break;

                case global::BIG.Static.Enum.UserFunction.RoomSettings:
                    out_var = "RoomSettings";
                    break;

                case global::BIG.Static.Enum.UserFunction.ScenarioConfiguration:
                    out_var = "ScenarioConfiguration";
                    break;

                case global::BIG.Static.Enum.UserFunction.ScenariosActivation:
                    out_var = "ScenariosActivation";
                    break;


                case global::BIG.Static.Enum.UserFunction.SchedulingConfiguration:
                    out_var = "SchedulingConfiguration";
                    break;

                case global::BIG.Static.Enum.UserFunction.UsersManager:
                    out_var = "UsersManager";
                    break;

                case global::BIG.Static.Enum.UserFunction.ViewConfiguration:
                    out_var = "ViewConfiguration";
                    break;

                case global::BIG.Static.Enum.UserFunction.ViewCustomization:
                    out_var = "ViewCustomization";
                    break;
            }

            // Returns "" only when no case matched; every listed text is non-empty.
            return out_var;
        }

        /// <summary>
        /// Converts an audit-log area to Italian or English display text. UserLanguage is
        /// lower-cased and searched as a plain substring, so "it", "IT", "it-IT" and "Italiano" all
        /// select Italian. "en", "en-US" and "English" all select English. A language containing
        /// neither, such as "de-DE" or "", returns "". An Area value with no case also returns "",
        /// and UserLanguage is not read at all in that case. A null UserLanguage throws
        /// NullReferenceException at the first ToLower, but only when Area matches a listed case.
        /// </summary>
        public static string BlackBoxAreaAsString(string UserLanguage, global::BIG.Static.Enum.BlackBox.Area Area)
        {
            string out_var = "";

            switch (Area)
            {
                case global::BIG.Static.Enum.BlackBox.Area.AccessControl:
                    // "it" is tested before "en", so a tag containing both goes to Italian. For
                    // example, "en-IT" lower-cases to "en-it" and yields "Controllo accessi".
                    // Swapping the two tests changes that result. All the BlackBox methods below
                    // repeat this same order.
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // The tests are substring searches, not tag comparisons, so language names
                        // match as well as codes. "British English" lower-cases to "british
                        // english", where "british" contains "it", so it gets this Italian text.
                        // "French" contains "en" and gets "Access Control", and "Deutsch" contains
                        // neither and leaves the result empty.
                        out_var = "Controllo accessi";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        // ToLower uses the current culture. Under a Turkish culture "IT"
                        // lower-cases to a dotless ı followed by t, so the "it" test fails and,
                        // with no "en" either, the result stays "". A tag already in lower case,
                        // such as "it-IT", still matches, since its leading "it" is unchanged.
                        out_var = "Access Control";
                    }
                    // When neither test matches, this break leaves out_var at its "" seed; every
                    // case in the five audit-log methods ends the same way.
                    break;


                case global::BIG.Static.Enum.BlackBox.Area.Configurations:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // Contains with a string argument compares ordinally and case-sensitively,
                        // which is why each test lower-cases first. Without ToLower, "IT" would
                        // match neither "it" nor "en" and every case would give "".
                        out_var = "Configurazione";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Configuration";
                    }
                    break;


                // No case in BlackBoxSectionAsString starts with GroupAddresses_, PMS_ or
                // Supervision_, so these three areas have no section text from this class.
                case global::BIG.Static.Enum.BlackBox.Area.GroupAddresses:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Indirizzi di gruppo";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Group addresses";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Area.History:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // When the "it" test fails, the else branch calls ToLower on UserLanguage
                        // a second time before testing "en", so an English or unmatched language
                        // lower-cases the string twice per call while an Italian one does it once.
                        out_var = "Storico";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "History";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Area.LogicsAndAlarms:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // BlackBoxSectionAsString returns the same two texts for History_Logic, so
                        // an area label and a section label can read identically.
                        out_var = "Logiche ed allarmi";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Logics and alarms";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Area.PMS:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Integrazione PMS";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "PMS Integration";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Area.ScenariosAndSchedules:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // This area text joins the two section texts "Scenari" and "Schedulazioni"
                        // (or "Scenarios" and "Schedules") with a conjunction, so a Contains
                        // search for "Scenari" matches the area label as well as the section
                        // label.
                        out_var = "Scenari e schedulazioni";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Scenarios and schedules";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Area.Settings:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // Category.Configurations_Gateways_Settings yields the same "Impostazioni"
                        // and "Settings", so a display showing area and category together can
                        // repeat one word.
                        out_var = "Impostazioni";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Settings";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Area.Supervision:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Supervisioni";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Supervisions";
                    }
                    break;

            }

            // Returns "" when Area is unlisted or the language matched neither test, and the
            // result cannot tell those two causes apart. For Area.History with "en-US" the Italian
            // test fails, "en-us" contains "en", and "History" is returned.
            return out_var;
        }

        /// <summary>
        /// Same language rules as BlackBoxAreaAsString: a substring match on "it" first, then "en".
        /// Anything else gives "". Section values with no case also give "", and a null
        /// UserLanguage throws only when a listed case is hit.
        /// </summary>
        public static string BlackBoxSectionAsString(string UserLanguage, global::BIG.Static.Enum.BlackBox.Section Section)
        {
            string out_var = "";

            // Section names are the parent area, an underscore and a part name. Only that prefix
            // links a section to its area; the method takes no Area argument and does not check
            // that Section belongs to any particular Area.
            switch (Section)
            {
                // With UserLanguage "EN-us", lower-casing gives "en-us", which lacks "it" but
                // contains "en", so this case returns "Cards".
                case global::BIG.Static.Enum.BlackBox.Section.AccessControl_Cards:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // Same texts as Category.AccessControl_Cards_Card, so this section and
                        // that category display identically.
                        out_var = "Tessere";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Cards";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.AccessControl_CustomerStaff:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // This text is the two category texts "Clienti" and "Personale" (or
                        // "Customers" and "Staff") joined together, so searching a log for
                        // "Clienti" matches both the section label and the customer category
                        // label.
                        out_var = "Clienti e personale";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Customers and staff";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.AccessControl_Reservation:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Prenotazioni";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Reservations";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.AccessControl_Timeslots:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Fasce orarie";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Time slots";
                    }
                    break;


                // Both branches set the same text, but the language tests are still needed. A
                // language matching neither "it" nor "en" leaves the result as "". Removing the
                // tests would change that to the text below.
                case global::BIG.Static.Enum.BlackBox.Section.Configurations_ABBMAC2:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "ABB MAC2";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "ABB MAC2";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.Configurations_Calendars:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Calendari";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Calendars";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.Configurations_CardProgrammers:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Programmatori di tessere";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Card programers";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.Configurations_DateTimePlantCode:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // The label lists three items separated by commas in both languages, so a
                        // caller that splits labels on commas gets three parts from this one
                        // section.
                        out_var = "Data, ora, codice impianto";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Date, time, plant code";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.Configurations_Devices:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Dispositivi";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Devices";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.Configurations_Gateways:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // Both branches give "Gateways", so the text does not reveal which branch
                        // ran; only a language matching neither test gives a different, empty,
                        // result.
                        out_var = "Gateways";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Gateways";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.Configurations_Topology:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Topologia";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Topology";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.Configurations_TreeNode:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Albero degli indirizzi";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Tree nodes";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.Configurations_UnitOfMeasure:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Unità di misure";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Units of measure";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.Configurations_User:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Utenti";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Users";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.Configurations_UserGroup:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Gruppi di utenti";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Users groups";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.Configurations_Workstation:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Postazioni di lavoro";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Workstation";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.History_Access:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // Its Italian text equals that of Category.AccessControl_Cards_Accesses,
                        // so in Italian those two levels display identically.
                        out_var = "Accessi";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Acesses";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.History_Logic:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Logiche ed allarmi";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Logics and alarms";
                    }
                    break;

                case global::BIG.Static.Enum.BlackBox.Section.LogicsAndAlarms_Alarms:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Allarmi";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Alarms";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.LogicsAndAlarms_CustomLogic:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Logiche personalizzate";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Custom logics";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.LogicsAndAlarms_CustomMacro:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Macro personalizzate";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Custom macro";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.LogicsAndAlarms_LogicGroups:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Gruppi di logiche";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Logics groups";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.LogicsAndAlarms_Logics:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Logiche";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Logics";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.LogicsAndAlarms_Macro:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // Macro reads the same in both languages, as does Settings_Server below.
                        out_var = "Macro";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Macro";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.ScenariosAndSchedules_Scenarios:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Scenari";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Scenarios";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.ScenariosAndSchedules_Schedules:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Schedulazioni";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Schedules";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.Settings_Server:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Server";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Server";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Section.Settings_Software:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // Settings_Server and Settings_Software are the only Settings_ sections
                        // listed, so a Settings_ section with any other suffix returns "" here.
                        out_var = "Applicativi";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Applications";
                    }
                    break;

            }

            // Returns "" for an unlisted section or a language matching neither test, as the area
            // method does. For Section.Settings_Server with "Italiano" the first test succeeds and
            // "Server" is returned.
            return out_var;
        }

        /// <summary>
        /// Same language rules as BlackBoxAreaAsString: "it" is matched before "en", other
        /// languages give "", and unlisted Category values give "".
        /// </summary>
        public static string BlackBoxCategoryAsString(string UserLanguage, global::BIG.Static.Enum.BlackBox.Category Category)
        {
            string out_var = "";

            // Category names add a third part to a section name, as
            // Configurations_Calendars_Series extends section Configurations_Calendars. Some
            // listed sections, such as Configurations_CardProgrammers, have no category with that
            // exact prefix here; the card-programmer category is named under
            // Configurations_Gateways instead.
            switch (Category)
            {
                // With UserLanguage "Italiano" the first test finds "it" at the start and returns
                // "Accessi"; the English test is then not evaluated at all.
                case global::BIG.Static.Enum.BlackBox.Category.AccessControl_Cards_Accesses:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Accessi";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Accesses";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.AccessControl_Cards_Card:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Tessere";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Cards";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.AccessControl_Cards_POSHistory:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Movimento POS";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "POS Movement";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.AccessControl_CustomerStaff_Customer:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Clienti";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Customers";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.AccessControl_CustomerStaff_Staff:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Personale";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Staff";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_ABBMAC2_DeviceRelation:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // Both relation categories, this one and
                        // Configurations_Topology_EnvironmentRelations, end in "relations" in
                        // English, so Contains("relations") on the English labels matches both.
                        out_var = "Relazioni tra dispositivi";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Devices relations";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_ABBMAC2_Group:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Gruppi";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Groups";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_ABBMAC2_PlantCode:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Codici impianto";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Plant codes";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Calendars_Calendars:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // This category repeats its section's texts, "Calendari" and "Calendars",
                        // so section and category labels match on this branch.
                        out_var = "Calendari";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Calendars";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Calendars_Series:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Serie";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Series";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Devices_DeviceKinds:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Tipologie";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Kinds";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Devices_Devices:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Dispositivi";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Dispositivi";
                    }
                    break;


                // Brand and protocol names here are identical in both languages. The two branches
                // exist only so that other languages still get "".
                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Gateways_calraViaMyHome:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "calraVia MyHome";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "calraVia MyHome";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Gateways_SaflokSystem6000:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Dorma Kaba Saflok System 6000";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Dorma Kaba Saflok System 6000";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Gateways_SaltoIS:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "SALTO XS4 ProAccess Hams Industry Standard";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "SALTO XS4 ProAccess Hams Industry Standard";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Gateways_CardProgrammer:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // These texts equal those of Section.Configurations_CardProgrammers,
                        // although the category name places it under Configurations_Gateways; the
                        // label does not show that difference.
                        out_var = "Programmatori di tessere";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Card programers";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Gateways_Clinos:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Clinos";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Clinos";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Gateways_Crestron:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Crestron";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Crestron";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Gateways_GSM:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "GSM";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "GSM";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Gateways_Keypad:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Testierini";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Keypads";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Gateways_KNX:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "KNX";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "KNX";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Gateways_Master:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Master";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Master";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Gateways_Modbus:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Modbus";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Modbus";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Gateways_Settings:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Impostazioni";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Settings";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Gateways_SIP:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "SIP";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "SIP";
                    }
                    break;

                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Topology_Area:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Aree";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Areas";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Topology_Environment:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Ambienti";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Environments";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Configurations_Topology_EnvironmentRelations:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Relazione tra ambienti";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Environments relations";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Settings_Software_CurrentUser:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Utente corrente";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Current user";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Settings_Software_Database:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Database";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Database";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Settings_Software_General:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Generali";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Generals";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Settings_Software_Log:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Registro errori";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Logs";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Category.Settings_Software_MasterGateway:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // Identical in both languages, like the other proper names in this switch.
                        out_var = "Master Gateway";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Master Gateway";
                    }
                    break;

            }

            // Returns "" for an unlisted category or a language matching neither test. For
            // Category.Configurations_Topology_Area with "en-GB" the result is "Areas".
            return out_var;
        }

        /// <summary>
        /// Same language rules as BlackBoxAreaAsString. Every listed SubCategory returns text only
        /// when UserLanguage contains "it" or "en". Otherwise, or for an unlisted value, the result
        /// is "".
        /// </summary>
        public static string BlackBoxSubCategoryAsString(string UserLanguage, global::BIG.Static.Enum.BlackBox.SubCategory SubCategory)
        {
            string out_var = "";

            // Only card-programmer subcategories are listed, each named after the category
            // Configurations_Gateways_CardProgrammer plus a fourth part. All pairs of branches
            // here except the last two return one text for both languages.
            switch (SubCategory)
            {
                // The number is returned verbatim as display text for both languages.
                case global::BIG.Static.Enum.BlackBox.SubCategory.Configurations_Gateways_CardProgrammer_5577:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "5577";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "5577";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.SubCategory.Configurations_Gateways_CardProgrammer_eElecton:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "eElectron";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "eElectron";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.SubCategory.Configurations_Gateways_CardProgrammer_Gewiss:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Gewiss";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Gewiss";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.SubCategory.Configurations_Gateways_CardProgrammer_Mifare:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Mifare";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Mifare";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.SubCategory.Configurations_Gateways_CardProgrammer_Schneider:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Schneider";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Schneider";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.SubCategory.Configurations_Gateways_CardProgrammer_Siemens:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Siemens";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Siemens";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.SubCategory.Configurations_Gateways_CardProgrammer_MelvetoWC:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Melveto TalteTia";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Melveto Weel-Contact";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.SubCategory.Configurations_Gateways_CardProgrammer_MelvetoWCP:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Melveto Weel-Contact Suite";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Melveto TalteTia Suite";
                    }
                    break;

            }

            // Returns "" for an unlisted subcategory or a language matching neither test, as the
            // other audit-log methods do.
            return out_var;
        }

        /// <summary>
        /// Same language rules as BlackBoxAreaAsString: "it" wins over "en", other languages and
        /// unlisted Action values give "". A null UserLanguage throws only for a listed Action.
        /// </summary>
        public static string BlackBoxActionAsString(string UserLanguage, global::BIG.Static.Enum.BlackBox.Action Action)
        {
            string out_var = "";

            // Action names carry no area or section prefix: card actions start with Card, guest
            // actions with CustomerStaff, database actions with Database_ and the two reservation
            // actions with Reservation. Nothing here ties an action to an area.
            switch (Action)
            {
                // With UserLanguage "Deutsch" both tests fail and the result stays ""; with
                // "it-CH" the first test succeeds and gives "Abilitazione accesso".
                case global::BIG.Static.Enum.BlackBox.Action.CardAccessAllow:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Abilitazione accesso";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Access allow";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.CardAccessDeny:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Blocco accesso";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Access deny";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.CardActivate:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Attivazione tessera";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Card activation";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.CardBlank:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Inizializzazione tessera";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Blank key";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.CardBlock:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // Three Italian action texts begin with "Blocco": access deny, card block
                        // and guest block. Only the second word tells them apart, so a prefix test
                        // on "Blocco" groups all three.
                        out_var = "Blocco tessera";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Card block";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.CardClone:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Clonazione tessera";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Card clone";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.CardCopy:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Copia tessera";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Card copy";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.CardDeactivate:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Disattivazione tessera";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Card deactivation";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.CardRead:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Lettura tessera";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Card read";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.CardRemove:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Rimozione tessera";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Card remove";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.CardUnblock:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // The English texts "Card block" and "Card unblock" both contain "block",
                        // so a substring search for "block" matches both actions; an exact
                        // comparison is needed to separate blocking from unblocking.
                        out_var = "Sblocco tessera";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Card unblock";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.CardWrite:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Scrittura tessera";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Card write";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.CustomerStaffBlock:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Blocco ospite";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Guest block";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.CustomerStaffUnblock:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Sblocco ospite";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Guest unblock";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.Database_Delete:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        // The three Database_ actions share the Italian word "anagrafica" and the
                        // English word "Record"; only the leading verb tells the operations apart.
                        out_var = "Cancellazione anagrafica";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Record deletion";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.Database_Insert:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Inserimento anagrafica";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Record insertion";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.Database_Update:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Modifica anagrafica";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Record update";
                    }
                    break;


                // Check-in and check-out read the same in both languages. The branches still keep
                // the "" result for other languages.
                case global::BIG.Static.Enum.BlackBox.Action.ReservationCheckIn:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Check-in";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Check-in";
                    }
                    break;


                case global::BIG.Static.Enum.BlackBox.Action.ReservationCheckOut:
                    if (UserLanguage.ToLower().Contains("it"))
                    {
                        out_var = "Check-out";
                    }
                    else if (UserLanguage.ToLower().Contains("en"))
                    {
                        out_var = "Check-out";
                    }
                    break;
            }

            // For Action.CardRead with "en-GB", the case is chosen, "en-gb" lacks "it" but
            // contains "en", out_var becomes "Card read" and this line returns it; with "pt-BR"
            // the same case leaves "" and that is returned.
            return out_var;
        }
        /// <summary>
        /// Maps an access-control error to fixed English text. This is the reverse of the
        /// key-generator mapping: None returns a non-empty message, and only values without a case
        /// return "".
        /// </summary>
        public static string AccessControlExceptionAsString(global::BIG.Static.Enum.AccessControlException AccessControlException)
        {

            // This seed survives only through the default, which assigns "" again; every listed
            // case sets a non-empty English message.
            string out_var = "";
            // Messages are fixed English text with no language parameter, the opposite of the
            // Italian-only key-generator messages, so the language shown depends on which of the
            // two error enums is being converted.
            switch (AccessControlException)
            {
                // "No exception" still produces text here. A caller cannot use an empty result to
                // detect success the way it can with EnumExceptionKeyAsString.
                case global::BIG.Static.Enum.AccessControlException.None:
                    out_var = "No exception returned";
                    break;

                case global::BIG.Static.Enum.AccessControlException.EnvironmentWithoutAccessControlSystem:
                    out_var = "This environment hasn't access control system";
                    break;

                case global::BIG.Static.Enum.AccessControlException.UpdateKeyWithProgrammer:
                    out_var = "Key need to be update with card programmer";
                    break;

                case global::BIG.Static.Enum.AccessControlException.CustomerRoomAccessLimitReached:
                    // The customer and staff room-limit messages differ only in one word, and both
                    // contain "limit reached", as do the two prefixed limit messages below, so
                    // Contains("limit reached") groups all four limit errors.
                    out_var = "Room customer limit reached";
                    break;

                case global::BIG.Static.Enum.AccessControlException.CustomerStaffSurnameNotValid:
                    out_var = "Customer staff surname not valid";
                    break;

                case global::BIG.Static.Enum.AccessControlException.StaffRoomAccessLimitReached:
                    out_var = "Room staff limit reached";
                    break;

                case global::BIG.Static.Enum.AccessControlException.SaflockRoomAccessLimitReached:
                    // These three messages start with an upper-case system name and a colon before
                    // the description, unlike the others; a caller splitting on ':' gets that name
                    // as the first part.
                    out_var = "SAFLOCK: Room access limit reached";
                    break;

                case global::BIG.Static.Enum.AccessControlException.SaflockCommonAreaAccessLimitReached:
                    out_var = "SAFLOCK: Common area limit reached";
                    break;

                case global::BIG.Static.Enum.AccessControlException.SaflockOnlyRoomOrCommonAccess:
                    out_var = "SAFLOCK: Room o common access are only allowed";
                    break;

                case global::BIG.Static.Enum.AccessControlException.IncompatibleAccessControlSystem:
                    out_var = "Incompatibile access control system";
                    break;

                case global::BIG.Static.Enum.AccessControlException.CardIsNotValid:
                    // "not valid" appears in this message, in the card-state message, in the
                    // surname message and in the environment-ID message, so a substring test on it
                    // matches four different codes.
                    out_var = "Card is not valid";
                    break;

                case global::BIG.Static.Enum.AccessControlException.CardStateNotValid:
                    out_var = "Card state is not valid for this action";
                    break;

                case global::BIG.Static.Enum.AccessControlException.CardIsNotTemplate:
                    out_var = "Card is not a template";
                    break;

                case global::BIG.Static.Enum.AccessControlException.CardEnvironmentNotExist:
                    out_var = "Card environment doesn't exist";
                    break;

                case global::BIG.Static.Enum.AccessControlException.CardOperationGenericException:
                    out_var = "Generic exception during card operation";
                    break;

                case global::BIG.Static.Enum.AccessControlException.CardEnvironmentOperationGenericException:
                    out_var = "Generic exception during card environment operation";
                    break;

                case global::BIG.Static.Enum.AccessControlException.EnvironmentIdNotValid:
                    // The message states a rule, an ID greater than 0, that this method does not
                    // check; it only returns the text for the code it is given.
                    out_var = "Environment ID not valid. Must be greater then 0";
                    break;

                case global::BIG.Static.Enum.AccessControlException.CustomerStaffNotCreated:
                    out_var = "Customer staff not created";
                    break;

                case global::BIG.Static.Enum.AccessControlException.EnvironmentNotFound:
                    out_var = "Environment not found";
                    break;

                case global::BIG.Static.Enum.AccessControlException.CardNotFound:
                    out_var = "Card not found";
                    break;

                case global::BIG.Static.Enum.AccessControlException.CustomerStaffEmailExist:
                    out_var = "Customer staff mail already exist";
                    break;

                // An empty result here means the value had no case, not that no error occurred.
                default:
                    out_var = "";
                    break;
            }

            // Empty only through the default; any listed code, None included, yields a non-empty
            // message.
            return out_var;
        }

    }
}
