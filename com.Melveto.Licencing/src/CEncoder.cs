/*
 * Abstract pair of conversions between text and bytes, where Decode must reverse Encode.
 */
namespace com.Melveto.Licencing
{
    public abstract class CEncoder
    {
        protected CEncoder()
        {
        }
        public abstract byte[] Encode(string sPlainText);
        public abstract string Decode(byte[] bCipherData);
    }
}
