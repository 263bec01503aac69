/*
 * Converts text to and from UTF-8 bytes with no encryption; invalid bytes decode to replacement
 * characters rather than throwing.
 */
using System.Text;

namespace com.Melveto.Licencing
{
    public class CUTF8Encoder : CEncoder
    {
        public override byte[] Encode(string sPlainText)
        {
            return Encoding.UTF8.GetBytes(sPlainText);
        }

        public override string Decode(byte[] bCipherData)
        {
            return Encoding.UTF8.GetString(bCipherData);
        }
    }
}
