/*
 * Holds a typed code value together with its text form, where the text is split into
 * dash-separated blocks of equal length. Size is the number of code characters and BlockSize the
 * length of each block. Normalize pads the text and inserts the dashes, IsTextValueValid checks
 * the dashed layout, and Denormalize checks the layout and then strips the dashes. Subclasses
 * supply the conversions between value and text, and TextValue calls them on every read and write.
 */
using System.Security.Cryptography;


namespace com.Melveto.Licencing
{
    public abstract class CCode<T>
    {
        #region Private Fields
        private T zValue;
        private uint ziSize;
        private uint ziBlockSize;
        #endregion

        #region Protected Abstract Methods
        protected abstract string GetTextValue(T Value);
        protected abstract T ParseTextValue(string sTextValue);
        protected abstract T ConvertFromString(string sTextValue);

        #endregion

        #region Public Constructors
        /// <summary>
        /// Size must be a whole number of blocks: 16 and 4 pass, while 10 and 4 throw. A BlockSize
        /// of 0 throws DivideByZeroException in this check.
        /// </summary>
        public CCode(uint iSize, uint iBlockSize)
        {
            zValue = default(T);
            ziSize = iSize;
            ziBlockSize = iBlockSize;
            if (iSize % iBlockSize > 0)
                throw new CLicencingInvalidOperationException("Incompatible Size And BlockSize");
        }
        #endregion

        #region Public Properties
        public T Value
        {
            get { return zValue; }
            set { zValue = value; }
        }

        #endregion

        #region Protected Properties
        protected uint Size
        {
            get { return ziSize; }
        }

        protected uint BlockSize
        {
            get { return ziBlockSize; }
        }

        #endregion

        #region Public Properties
        public string TextValue
        {
            get { return this.GetTextValue(zValue); }
            set { zValue = this.ParseTextValue(value); }
        }
        #endregion

        #region Protected Methods
        protected virtual T PreprocessValue(T Value)
        {
            return Value;
        }

        /// <summary>
        /// The expected length is Size plus one dash between each pair of blocks, Size +
        /// Size/BlockSize − 1, so 16 and 4 give 19. The loop then requires a dash at each block
        /// boundary, stepping by BlockSize plus the dash itself; for 16 and 4 that is k = 4, 9 and
        /// 14. No other characters are checked.
        /// </summary>
        protected virtual bool IsTextValueValid(string sTextValue)
        {
            uint iNormalizedSize = ziSize + (ziSize / ziBlockSize) - 1;

            if (sTextValue.Length == iNormalizedSize)
            {
                uint k = BlockSize;
                while (k < iNormalizedSize)
                {
                    if (sTextValue[(int)k] != '-')
                        return false;
                    k++;
                    k += ziBlockSize;
                }
                return true;
            }
            else
                return false;

        }

        protected virtual bool IsValueValid(T Value)
        {
            return true;
        }

        protected virtual string Normalize(string sDenormalizedTextValue)
        {
            // Shorter input is padded on the left with zeros up to Size; longer input keeps only
            // its first Size characters, because the loop below stops there.
            string sCode = sDenormalizedTextValue.PadLeft((int)(ziSize), '0');

            string sCodeResult = "";

            // Adds a dash after every BlockSize characters except the last: with 16 and 4,
            // "1234567890" pads to "0000001234567890" and becomes "0000-0012-3456-7890".
            for (int i = 0; i < ziSize; i++)
            {
                sCodeResult += sCode[i];
                if (i < ziSize - 1)
                    if ((i + 1) % ziBlockSize == 0)
                    {
                        sCodeResult += "-";
                    }
            }
            return sCodeResult;
        }

        /// <summary>
        /// Accepts only text that passes IsTextValueValid and removes every dash, so
        /// "0000-0012-3456-7890" gives "0000001234567890"; anything else throws
        /// CLicencingInvalidOperationException.
        /// </summary>
        protected string Denormalize(string sTextValue)
        {
            if (IsTextValueValid(sTextValue))
            {
                string sCodeResult = "";
                string sCode = sTextValue;
                for (int i = 0; i < sCode.Length; i++)
                {
                    char c = sCode[i];
                    if (c != '-')
                    {
                        sCodeResult += c;
                    }
                }
                return sCodeResult;
            }
            else
                throw new CLicencingInvalidOperationException("Code=[" + sTextValue + "] Error. Must be 16 character wide.");

        }

        protected virtual string ConvertToString(T Value)
        {
            return Value.ToString();
        }
        #endregion
    }
}
