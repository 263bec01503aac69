/*
 * Turns a report into two 16-byte AES blocks with myCrypt and the caller's key, and back again.
 * Encrypt takes the report's meaningful bytes, whose count comes from the size byte, and pads them
 * into two blocks with 0xFF. It then writes the two ciphertexts as 32 data bytes. Decrypt splits
 * 32 data bytes back into the two blocks and decrypts each one with the same key.
 */
using System;
using System.Linq;
using HidLibrary;
using com.Melveto.Crypto;

namespace com.Melveto.HidLibrary
{
    internal class CReportEncrypter
    {


        private HidReport CreateClonedReport(HidReport Source)
        {
            HidReport Result = new HidReport(Source.Data.Length);
            Result.Data = Source.Data;
            Result.ReportId = Source.ReportId;
            return Result;
        }

        internal HidReport Encrypt(HidReport Report, byte[] Key)
        {

            HidReport clonedReport = this.CreateClonedReport(Report);


            com.Melveto.Crypto.myCrypt enc = new com.Melveto.Crypto.myCrypt();

            byte[] buffer1 = this.CreateNormalizedBuffer1(clonedReport.Data);
            byte[] buffer2 = this.CreateNormalizedBuffer2(clonedReport.Data);
            // The aes calls return nothing, so each block is read back from the same array
            // afterwards.
            enc.aes_encrypt(buffer1, Key);
            enc.aes_encrypt(buffer2, Key);

            clonedReport.Data = new byte[32];
            Buffer.BlockCopy(buffer1, 0, clonedReport.Data, 0, 16);
            Buffer.BlockCopy(buffer2, 0, clonedReport.Data, 16, 16);

            return clonedReport;

        }


        internal HidReport Decrypt(HidReport Report, byte[] Key)
        {

            HidReport clonedReport = this.CreateClonedReport(Report);


            com.Melveto.Crypto.myCrypt enc = new com.Melveto.Crypto.myCrypt();
            byte[] buffer1 = new byte[16];
            Buffer.BlockCopy(clonedReport.Data,0, buffer1, 0, 16);
            byte[] buffer2 = new byte[16];
            Buffer.BlockCopy(clonedReport.Data,16, buffer2, 0, 16);
            enc.aes_decrypt(buffer1, Key);
            enc.aes_decrypt(buffer2, Key);

         
            Buffer.BlockCopy(buffer1, 0, clonedReport.Data, 0, 16);
            Buffer.BlockCopy(buffer2, 0, clonedReport.Data, 16, 16);

            return clonedReport;

        }

        private byte[] CreateNormalizedBuffer1(byte[] bData)
        {
            byte[] Result = new byte[16] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            // The meaningful length is 4 plus the size byte at index 1. For example, size 5 gives
            // 9, so bytes 0–8 are copied and bytes 9–15 stay 0xFF. The byte cast wraps, so a size
            // of 252 or more gives a length of 0 to 3.
            byte nSize = bData[1];
            byte nEffective = (byte)(4 + nSize);
            Buffer.BlockCopy(bData, 0, Result, 0, (int)Math.Min(16, (int)nEffective));
            return Result;
        }

        private byte[] CreateNormalizedBuffer2(byte[] bData)
        {
            byte[] Result = new byte[16] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            byte nSize = bData[1];
            byte nEffective = (byte)(4 + nSize);
            // Only bytes past index 16 are copied. For example, size 20 gives 24, so bytes 16–23
            // are copied. With 16 or fewer meaningful bytes nothing is copied and the block stays
            // all 0xFF.
            Buffer.BlockCopy(bData, 16, Result, 0, Math.Max(0,nEffective - 16));
            return Result;
        }

    }
}
