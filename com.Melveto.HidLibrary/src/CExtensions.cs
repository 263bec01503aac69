/*
 * Adds key-taking overloads of WriteReport and ReadReport to HidDevice. The write overloads
 * encrypt a report through CReportEncrypter before passing it to the device's own write, and the
 * read overloads decrypt whatever the device's own read returns. The synchronous calls do this
 * inline. The callback read instead gives the key and the caller's callback to a CReadSession, and
 * the device calls that session's method, which forwards the decrypted report. No state is kept
 * between calls, because each call builds its own encrypter.
 */
using System.Linq;
using HidLibrary;
using com.Melveto.Crypto;

namespace com.Melveto.HidLibrary
{
    public static class CExtensions
    {
        /// <summary>
        /// Writes an output report to the device.
        /// </summary>
        /// <param name="report">Report to write</param>
        public static bool WriteReport(this HidDevice dev, HidReport Report, byte[] Key)
        {
            // The encrypted report always carries 32 data bytes, two AES blocks, whatever length
            // the input report had.
            HidReport encReport = new CReportEncrypter().Encrypt(Report, Key);
            return dev.WriteReport(encReport);
          
        }

        /// <summary>
        ///  Writes an output report to the device.
        /// </summary>
        /// <param name="report">Report to write</param>
        /// <param name="callback">Callback when write operation has completed.</param>
        /// <param name="Key">AES encoding key</param>
        public static void WriteReport(this HidDevice dev, HidReport Report, WriteCallback Callback, byte[] Key)
        {

            HidReport encReport = new CReportEncrypter().Encrypt(Report, Key);
            dev.WriteReport(encReport, Callback);
          
        }

        /// <summary>
        /// Writes an output report to the device.
        /// </summary>
        /// <param name="report">Report to write</param>
        /// <param name="timeout">Number of milliseconds until a timeout will occur</param>
        public static bool WriteReport(this HidDevice dev, HidReport Report, int Timeout, byte[] Key)
        {
            HidReport encReport = new CReportEncrypter().Encrypt(Report, Key);
            return dev.WriteReport(encReport, Timeout);

           
        }

        /// <summary>
        /// Reads an input report from the device.
        /// </summary>
        /// <returns>Report read</returns>
        public static HidReport ReadReport(this HidDevice dev, byte[] Key)
        {
            HidReport rRead = dev.ReadReport();
            // Decrypt copies 32 bytes out of the report's data, so a shorter report makes the
            // block copy throw.
            HidReport decReport = new CReportEncrypter().Decrypt(rRead, Key);
            return decReport;


        }

        /// <summary>
        /// Reads an input report from the device.
        /// </summary>
        public static void ReadReport(this HidDevice dev, ReadReportCallback Callback, byte[] Key)
        {
            // The constructor throws CHidLibraryExtensionException unless the key is 16 bytes and
            // the callback is non-null, so this overload, unlike the others, rejects a bad key
            // before any read starts.
            CReadSession rs = new CReadSession(Key, Callback);
            dev.ReadReport( new ReadReportCallback( rs.ReadReportCallback)  );

        }

        /// <summary>
        /// Reads an input report from the device.
        /// </summary>
        /// <param name="timeout">Number of milliseconds until a timeout will occur</param>
        /// <returns>Report read</returns>
        public static HidReport ReadReport(this HidDevice dev, int Timeout, byte[] Key)
        {
          

            HidReport rRead = dev.ReadReport(Timeout);
            HidReport decReport = new CReportEncrypter().Decrypt(rRead, Key);
            return decReport;
        }

     
    }
}
