/*
 * Holds page counts for color and black-and-white printing, scanning and copying, plus the first
 * and last dates of operations, with no logic of its own.
 */
namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    using System;

    public class XeroxInfo
    {
        #region Private Members

        private int printColorPages;
        private int printBlackWhitePages;

        private int scanPages;

        private int copyPages;

        /// <summary>
        /// The defaults are inverted: the first date starts at MaxValue and the last at MinValue,
        /// so any real date is earlier than the first and later than the last, and while
        /// FirstOperationDate is still after LastOperationDate no date has been stored.
        /// </summary>
        private DateTime firstOperationDate = DateTime.MaxValue;
        private DateTime lastOperationDate = DateTime.MinValue;

        #endregion

        #region Properties

        // Print prints
        public int PrintColorPages { get => printColorPages; set => printColorPages = value; }
        public int PrintBlackWhitePages { get => printBlackWhitePages; set => printBlackWhitePages = value; }

        // Scan prints
        public int ScanPages { get => scanPages; set => scanPages = value; }

        // Copy prints
        public int CopyPages { get => copyPages; set => copyPages = value; }

        public DateTime LastOperationDate { get => lastOperationDate; set => lastOperationDate = value; }
        public DateTime FirstOperationDate { get => firstOperationDate; set => firstOperationDate = value; }

        #endregion
    }
}
