/*
 * Pairs a card kind with a database device record, as a plain holder whose public fields are set
 * by its constructor.
 */
using BIG.Database.Classes;
using BIG.Static.Enum;

namespace BIG.Calrara.Managers.AcccessManager.Models
{
    internal class AlternativeAccessAddressDevices
    {
        public CardKind CardKind;
        public BIGDeviceDB Device;

        public AlternativeAccessAddressDevices(CardKind InCardKind, BIGDeviceDB InDevice)
        {
            this.CardKind = InCardKind;
            this.Device = InDevice;
        }
    }
}
