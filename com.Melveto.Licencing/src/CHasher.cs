/*
 * Builds an MD5 digest of UTF-8 text as an upper-case hexadecimal string; licence messages are
 * stamped and checked with it. Also formats codes as four dash-separated groups of four characters
 * and strips them back.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace com.Melveto.Licencing
{
    public class CHasher
    {
        public string CreateHashCode(string sText)
        {
            byte[] byteText = new UTF8Encoding().GetBytes(sText.ToCharArray());

            return ComputeHash(byteText);

        }



        #region Private Methods

        private string ComputeHash(byte[] byteValue)
        {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            byte[] byteHash = provider.ComputeHash(byteValue);
            provider.Clear();

            return ComposeStringFromByteArray(byteHash);

        }

        private string ComposeStringFromByteArray(byte[] byteHash)
        {
            string sLicense = "";
            // Each byte becomes its hex digits without a leading zero: 0x0A gives "A" and 0x3F
            // gives "3F", so the 16-byte digest yields 16 to 32 characters. Both ends use this
            // same routine, so equal input gives equal strings.
            foreach (byte a in byteHash)
                sLicense += Convert.ToString(a, 16).ToUpper();
            return sLicense;

        }


        public string NormalizeCode(string sCode)
        {

            // Codes shorter than 16 characters are padded on the right with zeros; longer ones
            // keep only their first 16, because the loop stops at 16.
            if (sCode.Length < 16)
            {
                sCode = sCode.PadRight(16, '0');
            }

            // A dash follows characters 4, 8 and 12, so "ABCD" becomes "ABCD-0000-0000-0000".
            string sCodeResult = "";
            //Normalize
            for (int i = 0; i < 16; i++)
            {
                sCodeResult += (sCode[i]);
                if (i < 15)
                    if ((i + 1) % 4 == 0)
                    {
                        sCodeResult += "-";
                    }
            }
            return sCodeResult;
        }

        /// <summary>
        /// Removes every dash and keeps every other character, without checking length or layout.
        /// </summary>
        public string DenormalizeCode(string sCode)
        {
            string sCodeResult = "";
            //DeNormalize
            string s = sCode;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '-')
                {
                    sCodeResult += c;
                }
            }
            return sCodeResult;
        }

        #endregion
    }
}
