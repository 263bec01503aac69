using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Reservation number field. All parsing and formatting comes from CFidelioBaseField.
    /// </summary>
    class CFidelioReservationNumberField : CFidelioBaseField
    {
        internal CFidelioReservationNumberField(CFieldDescriptionARCElement fieldID) : base(fieldID) { }
        internal CFidelioReservationNumberField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }
    }
}
