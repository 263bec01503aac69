using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using BIG.Static.Enum;

namespace BIG.Static
{
    /// <summary>
    /// Conversions between program values and the text put into T-SQL statements, XML and COM
    /// strings, and between bytes, bits, colours and images.
    /// </summary>
    public static partial class Conversion
    {
        /// <summary>
        /// One character per byte and back, so any byte survives the round trip.
        /// </summary>
        private static readonly Encoding BYTE_ENCODING = Encoding.GetEncoding(28591);

        #region SQL

        /// <summary>
        /// Text for the inside of a T-SQL string literal: each ' doubled. The caller writes the
        /// surrounding quotes ("NAME='" + StrToSQL(Name) + "'"). null gives "".
        /// </summary>
        public static string StrToSQL(string str)
        {
            if (str == null)
                return "";
            return str.Replace("'", "''");
        }

        /// <summary>
        /// Reverse of StrToSQL, for text that was stored after StrToSQL (for example encrypted
        /// after it): each '' back to '. null gives "".
        /// </summary>
        public static string SQLToStr(string str)
        {
            if (str == null)
                return "";
            return str.Replace("''", "'");
        }

        /// <summary>
        /// T-SQL datetime expression for the value, independent of the server's language:
        /// CONVERT(DATETIME, 'yyyy-MM-dd HH:mm:ss.fff', 121).
        /// </summary>
        public static string DateTimeToSQL(DateTime DateTimeToConvert)
        {
            return "CONVERT(DATETIME, '" + DateTimeToConvert.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "', 121)";
        }

        /// <summary>
        /// T-SQL number literal: '.' as decimal separator, no grouping.
        /// </summary>
        public static string FloatToSQL(double Value)
        {
            return Value.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Number read back from database text; ',' is also taken as decimal separator. Text that
        /// is not a number gives 0.
        /// </summary>
        public static double SQLToFloat(string str)
        {
            double result;
            string value = (str ?? "").Trim().Replace(",", ".");
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return result;
            return 0;
        }

        /// <summary>
        /// Value of a bit column: 1 for true, 0 for false.
        /// </summary>
        public static short GetBitFromBoolean(bool Value)
        {
            return (short)(Value ? 1 : 0);
        }

        /// <summary>
        /// Bit text to bool: "1" and "True" (any case) are true.
        /// </summary>
        public static bool GetBooleanFromBit(string Value)
        {
            string value = (Value ?? "").Trim();
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A value as bool: bool as is, a number true when not 0, text "True"/"False" or a number.
        /// null, DBNull and anything else give false.
        /// </summary>
        public static bool GetBoolFromObjectValue(object Value)
        {
            bool result;
            if (GetBoolFromObjectValue(Value, out result))
                return result;
            double number;
            if (Value != null && !(Value is DBNull) && double.TryParse(Convert.ToString(Value, CultureInfo.InvariantCulture).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number != 0;
            return false;
        }

        /// <summary>
        /// Reads a bool value or the text "True"/"False". Returns false (Result false) when the
        /// value is neither; numbers are left to GetBoolFromObjectValue(object).
        /// </summary>
        public static bool GetBoolFromObjectValue(object Value, out bool Result)
        {
            Result = false;
            if (Value == null || Value is DBNull)
                return false;
            if (Value is bool)
            {
                Result = (bool)Value;
                return true;
            }
            if (Value is string)
                return bool.TryParse(((string)Value).Trim(), out Result);
            return false;
        }

        #endregion

        #region Strings

        /// <summary>
        /// A value received from Delphi over COM as a .NET string: null and DBNull give "", and
        /// trailing NUL characters are dropped.
        /// </summary>
        public static string DelphiValueToString(object Value)
        {
            if (Value == null || Value is DBNull)
                return "";
            return Convert.ToString(Value, CultureInfo.InvariantCulture).TrimEnd('\0');
        }

        /// <summary>
        /// Text for an XML attribute or element: &amp; &lt; &gt; &quot; &apos; escaped.
        /// </summary>
        public static string StrToXML(string str)
        {
            if (str == null)
                return "";
            return System.Security.SecurityElement.Escape(str);
        }

        public static byte[] StrToByteArray(string str)
        {
            return BYTE_ENCODING.GetBytes(str ?? "");
        }

        public static string ByteArrayToString(byte[] ByteArray)
        {
            if (ByteArray == null)
                return "";
            return BYTE_ENCODING.GetString(ByteArray);
        }

        /// <summary>
        /// Integer as upper-case hex text of at least Lenght digits ("00FF").
        /// </summary>
        public static string IntToHexString(int Value, int Lenght)
        {
            return Value.ToString("X" + Math.Max(Lenght, 0).ToString(CultureInfo.InvariantCulture));
        }

        #endregion

        #region Bits

        /// <summary>
        /// The 32 bits of the value, bit 0 first.
        /// </summary>
        public static BitArray ValueToBitArray(int Value)
        {
            return new BitArray(new int[] { Value });
        }

        /// <summary>
        /// Integer of the first 32 bits, bit 0 first.
        /// </summary>
        public static int BitArraytoInt(BitArray Bits)
        {
            if (Bits == null)
                return 0;
            int result = 0;
            for (int i = 0; i < Bits.Count && i < 32; i++)
            {
                if (Bits[i])
                    result |= 1 << i;
            }
            return result;
        }

        #endregion

        #region Colours and images

        /// <summary>
        /// Colour of an "R,G,B" text (or "A,R,G,B"). Text in another form gives Color.Empty.
        /// </summary>
        public static Color RGBStringToColor(string RGBString)
        {
            try
            {
                string[] parts = (RGBString ?? "").Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 3)
                    return Color.FromArgb(Convert.ToInt32(parts[0].Trim()), Convert.ToInt32(parts[1].Trim()), Convert.ToInt32(parts[2].Trim()));
                if (parts.Length == 4)
                    return Color.FromArgb(Convert.ToInt32(parts[0].Trim()), Convert.ToInt32(parts[1].Trim()), Convert.ToInt32(parts[2].Trim()), Convert.ToInt32(parts[3].Trim()));
            }
            catch (Exception)
            {
            }
            return Color.Empty;
        }

        /// <summary>
        /// The image as file bytes, in its own format (PNG for an image made in memory). null gives
        /// null.
        /// </summary>
        public static byte[] ConvertImageToByte(Image Image)
        {
            if (Image == null)
                return null;
            using (MemoryStream ms = new MemoryStream())
            {
                ImageFormat format = Image.RawFormat;
                if (format == null || format.Guid == ImageFormat.MemoryBmp.Guid)
                    format = ImageFormat.Png;
                Image.Save(ms, format);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Image of file bytes. null or empty gives null.
        /// </summary>
        public static Image ConvertByteToImage(byte[] ByteArray)
        {
            if (ByteArray == null || ByteArray.Length == 0)
                return null;
            using (MemoryStream ms = new MemoryStream(ByteArray))
            {
                // A copy, so the image does not depend on the stream.
                using (Image image = Image.FromStream(ms))
                    return new Bitmap(image);
            }
        }

        #endregion

        #region Enumerations

        /// <summary>
        /// Manufacturer system of a card programmer from its kind setting (CardProgrammer_Kind,
        /// the index of MifareCardProgrammerKind). An unknown index gives Unknown.
        /// </summary>
        public static ManufacturerSystem GetmanufacturerSystemCardProgrammerFromIDX(int IDX)
        {
            switch ((MifareCardProgrammerKind)IDX)
            {
                case MifareCardProgrammerKind.Melveto:
                    return ManufacturerSystem.Melveto_TalteTiaPlus;
                case MifareCardProgrammerKind.ABB:
                    return ManufacturerSystem.ABB_MAC2;
                case MifareCardProgrammerKind.MyTo:
                    return ManufacturerSystem.eElectron_Mifare;
                case MifareCardProgrammerKind.CISA:
                    return ManufacturerSystem.CISA;
                default:
                    return ManufacturerSystem.Unknown;
            }
        }

        #endregion
    }
}
