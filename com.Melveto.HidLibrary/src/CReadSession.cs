/*
 * Holds the key and the caller's callback for one callback read, and decrypts each report the
 * device delivers before passing it on.
 */
using System;
using HidLibrary;
using System.Diagnostics;


namespace com.Melveto.HidLibrary
{
    internal class CReadSession
    {
        private ReadReportCallback zCallback;
        private Byte[] zbKey;

        public CReadSession(byte[] bKey, ReadReportCallback Callback)
        {
            if (!(bKey != null && bKey.Length == 16) || (Callback == null))
            {
                throw new CHidLibraryExtensionException("Wrong Key or null callback");
            }

            this.zbKey = bKey;
            this.zCallback = Callback;

        }

        internal void ReadReportCallback(HidReport Report)
        {
            // Debug.WriteLine only runs in debug builds, so release builds log neither the raw
            // bytes nor the decrypted bytes.
            Debug.WriteLine("Encrypted:" + BitConverter.ToString(Report.Data));

            // The caller's callback runs inside this try, so any exception it throws is also
            // wrapped as a decryption error.
            try
             {
                 HidReport decReport = new CReportEncrypter().Decrypt(Report, zbKey);
                 Debug.WriteLine("Decrypted:" + BitConverter.ToString(decReport.Data));
                 zCallback(decReport);
             }
             catch (Exception e)
             {
                throw new CHidLibraryExtensionException("Error while Decrypting", e);   
             }
           
        }
    }
}
