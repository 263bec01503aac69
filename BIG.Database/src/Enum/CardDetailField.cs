/*
 * Names the card detail fields, visible to COM; members take implicit values from zero in
 * declaration order, so reordering them changes their numbers.
 */
using System.Runtime.InteropServices;

namespace BIG.Database
{
    [ComVisible(true)]
    public enum CardDetailField
    {
        CardType,
        IsValid,
        State,
        ManufacturerSystem,
        BusWritten,
        ValidityStartDate,
        ExpirationDate,
        POSKind,
        CardNumber,
        IsLost,
        Id,
        Imported,
        CustomerStaffSurname,
        CustomerStaffNotes,
        Template,
        TimeSlotGroup
    }
}
