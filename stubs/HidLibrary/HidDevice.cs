// Stand-in for HidLibrary: a HID device reached through its device node (on Linux a hidraw node,
// /dev/hidrawN). A report goes out as its report ID followed by its data; a read returns one
// input report the same way. The constructor is not named by the caller: it is how a device is
// had at all.
using System;
using System.IO;
using System.Threading.Tasks;

namespace HidLibrary
{
    public class HidDevice
    {
        /// <summary>Largest input report read at once: report ID and 64 data bytes.</summary>
        private const int MaxReportLength = 65;

        private readonly string devicePath;

        public HidDevice(string devicePath)
        {
            this.devicePath = devicePath;
        }

        public bool WriteReport(HidReport report)
        {
            try
            {
                using (FileStream stream = new FileStream(devicePath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                {
                    byte[] buffer = new byte[report.Data.Length + 1];
                    buffer[0] = report.ReportId;
                    Buffer.BlockCopy(report.Data, 0, buffer, 1, report.Data.Length);
                    stream.Write(buffer, 0, buffer.Length);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public void WriteReport(HidReport report, WriteCallback callback)
        {
            Task.Run(() =>
            {
                bool success = WriteReport(report);
                if (callback != null)
                    callback(success);
            });
        }

        /// <summary>False when the write fails or does not end within timeout milliseconds.</summary>
        public bool WriteReport(HidReport report, int timeout)
        {
            Task<bool> write = Task.Run(() => WriteReport(report));
            return write.Wait(timeout) && write.Result;
        }

        public HidReport ReadReport()
        {
            using (FileStream stream = new FileStream(devicePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                byte[] buffer = new byte[MaxReportLength];
                int read = stream.Read(buffer, 0, buffer.Length);
                if (read < 1)
                    throw new IOException("No report read from " + devicePath);
                HidReport report = new HidReport(read - 1);
                report.ReportId = buffer[0];
                Buffer.BlockCopy(buffer, 1, report.Data, 0, read - 1);
                return report;
            }
        }

        public void ReadReport(ReadReportCallback callback)
        {
            Task.Run(() => callback(ReadReport()));
        }

        /// <summary>Throws TimeoutException when no report comes within timeout milliseconds.</summary>
        public HidReport ReadReport(int timeout)
        {
            Task<HidReport> read = Task.Run(() => ReadReport());
            if (!read.Wait(timeout))
                throw new TimeoutException("No report read from " + devicePath + " within " + timeout + " ms");
            return read.Result;
        }
    }
}
