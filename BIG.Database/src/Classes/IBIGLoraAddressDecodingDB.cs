/*
 * Declares one decoding rule for a device kind. It gives a bit range set by BitFrom and BitLength,
 * a Factor and OffSet as doubles, byte-order flags, and markers for frame ID and data length, plus
 * the shared record members.
 */
namespace BIG.Database.Classes
{
    public interface IBIGLoraAddressDecodingDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        int IdMelvetoDeviceDeviceKind { get; set; }

        /// <summary>
        /// BitFrom and BitLength are plain ints, and the interface places no bound on them.
        /// </summary>
        int BitFrom { get; set; }

        int BitLength { get; set; }

        int DeviceKind { get; set; }

        string Description { get; set; }

        double Factor { get; set; }

        double OffSet { get; set; }

        /// <summary>
        /// ReverseBlock and WordSwap are independent flags, as are IsFrameID and IsDataLength.
        /// </summary>
        bool ReverseBlock { get; set; }

        bool WordSwap { get; set; }

        bool IsFrameID { get; set; }

        bool IsDataLength { get; set; }

        int CustomID { get; set; }
    }
}
