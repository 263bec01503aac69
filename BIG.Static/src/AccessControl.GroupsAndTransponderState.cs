using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BIG.Static.Enum;

namespace BIG.Static
{
    /// <summary>
    /// Members of AccessControl that the other pieces (and the callers in other parts) use and no
    /// piece holds: the manufacturer-system groups, the plant code for a gateway data format, and
    /// the state of BIGTransponder (manufacturer, family, gateway kind, days and time strips) with
    /// the payloads it builds for the KNX transponders and Electrone.
    /// </summary>
    public static partial class AccessControl
    {
        #region Manufacturer system groups

        /// <summary>
        /// KNX access systems that share one card data layout (the systems
        /// BIGTransponder.GetStringForAddTag handles as one group).
        /// </summary>
        public static readonly List<ManufacturerSystem> CompatibleAccessManufacturerSystem = new List<ManufacturerSystem>
        {
            ManufacturerSystem.Melveto_eElectron,
            ManufacturerSystem.Melveto_TalteTiaPlus,
            ManufacturerSystem.Schneider,
            ManufacturerSystem.Siemens,
            ManufacturerSystem.eElectron,
            ManufacturerSystem.Gewiss,
            ManufacturerSystem.Blumotix5,
            ManufacturerSystem.Blumotix10
        };

        /// <summary>
        /// Systems reading the same Mifare cards.
        /// </summary>
        public static readonly List<ManufacturerSystem> CompatibleAccessManufacturerSystemMifare = new List<ManufacturerSystem>
        {
            ManufacturerSystem.eElectron_Mifare,
            ManufacturerSystem.BIGVirtualMifare,
            ManufacturerSystem.AllaRoMifare
        };

        /// <summary>
        /// Numeric keypads (codes typed in rather than cards).
        /// </summary>
        public static readonly List<ManufacturerSystem> CompatibleAccessManufacturerSystemKeypad = new List<ManufacturerSystem>
        {
            ManufacturerSystem.eElectron_Keypad,
            ManufacturerSystem.BIGVirtualKeypad,
            ManufacturerSystem.GenericKeypad,
            ManufacturerSystem.AllaRoKeypad
        };

        /// <summary>
        /// Systems whose card numbers a keypad also accepts as codes: the KNX card systems and the
        /// virtual one.
        /// </summary>
        public static readonly List<ManufacturerSystem> CompatibleAccessManufacturerSystemCardForKeypad = new List<ManufacturerSystem>
        {
            ManufacturerSystem.Melveto_eElectron,
            ManufacturerSystem.Melveto_TalteTiaPlus,
            ManufacturerSystem.Schneider,
            ManufacturerSystem.Siemens,
            ManufacturerSystem.eElectron,
            ManufacturerSystem.Gewiss,
            ManufacturerSystem.Blumotix5,
            ManufacturerSystem.Blumotix10,
            ManufacturerSystem.BIGVirtual
        };

        /// <summary>
        /// Systems with no card number range of their own (keypad codes, and the systems that take
        /// the number of another system): their compatibility depends on the systems in the plant.
        /// </summary>
        public static readonly List<ManufacturerSystem> AccessControlManufacturerNoRangeForCardNumber = new List<ManufacturerSystem>
        {
            ManufacturerSystem.GenericKeypad,
            ManufacturerSystem.BIGVirtualKeypad,
            ManufacturerSystem.eElectron_Keypad,
            ManufacturerSystem.AllaRoKeypad,
            ManufacturerSystem.Dahua,
            ManufacturerSystem.DahuaCardReader,
            ManufacturerSystem.Mikrotik,
            ManufacturerSystem.SaltoKS,
            ManufacturerSystem.CalraVia
        };

        /// <summary>
        /// Device families of access control (used to find the access systems of the plant).
        /// </summary>
        public static readonly List<DeviceFamily> AccessControlDeviceFamily = new List<DeviceFamily>
        {
            DeviceFamily.CardReader,
            DeviceFamily.CardHolder,
            DeviceFamily.NumericKeypad,
            DeviceFamily.Keypad,
            DeviceFamily.Lock,
            DeviceFamily.QRScanner,
            DeviceFamily.FaceScanner
        };

        #endregion

        /// <summary>
        /// Systems whose cards count as written as soon as they are assigned: nothing is written
        /// on a card for them (keypad codes, face and network access, virtual cards).
        /// </summary>
        public static readonly List<ManufacturerSystem> AccessManufacturerSystemStateWritten = new List<ManufacturerSystem>
        {
            ManufacturerSystem.GenericKeypad,
            ManufacturerSystem.BIGVirtualKeypad,
            ManufacturerSystem.eElectron_Keypad,
            ManufacturerSystem.AllaRoKeypad,
            ManufacturerSystem.BIGVirtual,
            ManufacturerSystem.Dahua,
            ManufacturerSystem.DahuaCardReader,
            ManufacturerSystem.Mikrotik,
            ManufacturerSystem.SaltoKS,
            ManufacturerSystem.CalraVia
        };

        /// <summary>
        /// Digits of the Blumotix keypads, drawn to make new codes: the 5-key keypad has the keys
        /// 1 to 5, the 10-key keypad 0 to 9 (0 first, so a code can avoid starting with it).
        /// </summary>
        public static readonly string[] BLUMOTIX5_ALLOWEDNUMBERS = new string[] { "1", "2", "3", "4", "5" };
        public static readonly string[] BLUMOTIX10_ALLOWEDNUMBERS = new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

        /// <summary>
        /// Expiration written in the base card data, where the real validity window is kept
        /// elsewhere: the last day the card date fields hold.
        /// </summary>
        public static readonly DateTime CARDEXPIRATIONDATE = new DateTime(2099, 12, 31, 23, 59, 0);

        /// <summary>
        /// Plant code as hex text for the gateway address it is written to: as many bytes as the
        /// address data format holds (DPT 5/6: 1, DPT 7/8/9: 2, DPT 12/13/14: 4), otherwise the 3
        /// bytes of the MAC plant code; big-endian, two digits a byte.
        /// </summary>
        public static string GetHexStringForPlantCode(int PlantCode, ManufacturerSystem ManufacturerSystem, string GatewayDataFormat)
        {
            int bytes = 3;
            string format = (GatewayDataFormat ?? "").Trim().ToUpperInvariant();
            int main;
            string number = new string(format.SkipWhile(c => !char.IsDigit(c)).TakeWhile(char.IsDigit).ToArray());
            if (int.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out main))
            {
                if (main == 5 || main == 6)
                    bytes = 1;
                else if (main >= 7 && main <= 9)
                    bytes = 2;
                else if (main >= 12 && main <= 14)
                    bytes = 4;
            }
            byte[] value = new byte[bytes];
            for (int i = 0; i < bytes; i++)
                value[bytes - 1 - i] = (byte)((PlantCode >> (8 * i)) & 0xFF);
            return BIG.GetHexStringFromByteArray(value, false, false);
        }

        public partial class BIGTransponder
        {
            /// <summary>
            /// Payload commands of the KNX transponder telegram.
            /// </summary>
            private const byte TAG_COMMAND_ADD = 0x01;
            private const byte TAG_COMMAND_REMOVE = 0x02;

            private ManufacturerSystem manufacturerSystem = ManufacturerSystem.Melveto_TalteTiaPlus;
            private DeviceFamily deviceFamily = DeviceFamily.CardHolder;
            private GatewayKind gatewayKind = GatewayKind.KNX;
            private int programVersion = 0;
            private readonly bool[] timeStrips = new bool[24];
            private readonly bool[] days = new bool[7];

            public BIGTransponder()
            {
                SetAllDays(true);
                SetAllTimeStrips(true);
            }

            public ManufacturerSystem ManufacturerSystem
            {
                get { return manufacturerSystem; }
                set { manufacturerSystem = value; }
            }

            public DeviceFamily DeviceFamily
            {
                get { return deviceFamily; }
                set { deviceFamily = value; }
            }

            public GatewayKind GatewayKind
            {
                get { return gatewayKind; }
                set { gatewayKind = value; }
            }

            public int ProgramVersion
            {
                get { return programVersion; }
                set { programVersion = value; }
            }

            public bool ActiveOnMonday { get { return days[0]; } set { days[0] = value; } }
            public bool ActiveOnTuesday { get { return days[1]; } set { days[1] = value; } }
            public bool ActiveOnWednesday { get { return days[2]; } set { days[2] = value; } }
            public bool ActiveOnThursday { get { return days[3]; } set { days[3] = value; } }
            public bool ActiveOnFriday { get { return days[4]; } set { days[4] = value; } }
            public bool ActiveOnSaturday { get { return days[5]; } set { days[5] = value; } }
            public bool ActiveOnSunday { get { return days[6]; } set { days[6] = value; } }

            /// <summary>
            /// Enables or disables the access in the hour Index (0..23); other indexes are ignored.
            /// </summary>
            public void SetTimeStrip(int Index, bool Active)
            {
                if (Index >= 0 && Index < timeStrips.Length)
                    timeStrips[Index] = Active;
            }

            public bool GetTimeStrip(int Index)
            {
                return Index >= 0 && Index < timeStrips.Length && timeStrips[Index];
            }

            public void SetAllTimeStrips(bool Active)
            {
                for (int i = 0; i < timeStrips.Length; i++)
                    timeStrips[i] = Active;
            }

            public void SetAllDays(bool Active)
            {
                for (int i = 0; i < days.Length; i++)
                    days[i] = Active;
            }

            /// <summary>
            /// 14-byte telegram (one KNX 14-octet value) adding a tag to a transponder:
            /// [0] 0x01 add, [1..5] tag code (40 bits, big-endian), [6] day, [7] month,
            /// [8] year - 2000, [9] hour, [10] days (bit 0 Monday .. bit 6 Sunday),
            /// [11..13] time strips (bit n of the 24 bits = hour n, hour 0 in the lowest bit of
            /// byte 13).
            /// </summary>
            public byte[] GetArrayForAddTag(UInt64 TagCode, DateTime ExpireDate)
            {
                byte[] result = new byte[14];
                result[0] = TAG_COMMAND_ADD;
                WriteTagCode(result, TagCode);
                result[6] = (byte)ExpireDate.Day;
                result[7] = (byte)ExpireDate.Month;
                result[8] = (byte)Math.Max(0, Math.Min(255, ExpireDate.Year - 2000));
                result[9] = (byte)ExpireDate.Hour;
                byte dayMask = 0;
                for (int i = 0; i < days.Length; i++)
                    if (days[i])
                        dayMask |= (byte)(1 << i);
                result[10] = dayMask;
                int stripMask = 0;
                for (int i = 0; i < timeStrips.Length; i++)
                    if (timeStrips[i])
                        stripMask |= 1 << i;
                result[11] = (byte)((stripMask >> 16) & 0xFF);
                result[12] = (byte)((stripMask >> 8) & 0xFF);
                result[13] = (byte)(stripMask & 0xFF);
                return result;
            }

            /// <summary>
            /// 14-byte telegram removing a tag: [0] 0x02 remove, [1..5] tag code, the rest 0.
            /// </summary>
            public byte[] GetArrayForRemoveTag(UInt64 TagCode)
            {
                byte[] result = new byte[14];
                result[0] = TAG_COMMAND_REMOVE;
                WriteTagCode(result, TagCode);
                return result;
            }

            /// <summary>
            /// Electrone payload: "TagCode_dd-MM-yyyy|HH:mm:ss", the tag and its expiry in the
            /// WelbeRia form with '|' in place of the space, like the other text payloads.
            /// </summary>
            public string GetStringForAddTagElectrone(string TagCode, DateTime ExpireDate)
            {
                return (TagCode ?? "") + "_" + BIG.GetTimeStampWelbeRiaFormat(ExpireDate, false).Replace(' ', '|');
            }

            /// <summary>
            /// Electrone removal payload: the tag code alone.
            /// </summary>
            public string GetStringForRemoveTagElectrone(string TagCode)
            {
                return TagCode ?? "";
            }

            private static void WriteTagCode(byte[] Array, UInt64 TagCode)
            {
                for (int i = 0; i < 5; i++)
                    Array[5 - i] = (byte)((TagCode >> (8 * i)) & 0xFF);
            }
        }
    }
}
