namespace com.Melveto.qualara.WCStoPMSInterface.Configuration
{
    /// <summary>
    /// Names of the WCS commands; each name is the "key" of its entry in the wcsCommands
    /// collection of the configuration (see CApplicationConfiguration.WCSCommand).
    /// </summary>
    internal class CWCSCommandElement
    {
        internal enum enumCommandName
        {
            CreateReservation,
            EditReservation,
            DeleteReservation,
            GetRoomNumber,
            CreateKeyForCustomer,
            CreateKeyForReservation,
            ActivateKey,
            CheckIn,
            CheckOut,
            DeleteKey,
            WhiteKey,
            ReadKey,
            WriteKey,
            AddAccessToKey,
            DuplicateKey,
            EditData,
            GetParameter,
            SetParameter,
        }
    }
}
