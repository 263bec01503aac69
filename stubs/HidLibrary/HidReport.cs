// Stand-in for HidLibrary: a HID report, its report ID and its data bytes.
namespace HidLibrary
{
    public class HidReport
    {
        public HidReport(int reportSize)
        {
            Data = new byte[reportSize];
        }

        public byte ReportId { get; set; }

        public byte[] Data { get; set; }
    }

    public delegate void ReadReportCallback(HidReport report);

    public delegate void WriteCallback(bool success);
}
