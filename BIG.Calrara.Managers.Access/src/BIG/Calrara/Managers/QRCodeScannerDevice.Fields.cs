namespace BIG.Calrara.Managers
{
    // The field of QRCodeScannerDevice that no file of the part declares (its constructor sets it).
    public partial class QRCodeScannerDevice
    {
        private volatile BIG.Database.BIGQuery bigQuery;
    }
}
