using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Answer of a card programmer to AC_CARD_VIRGIN / EP_CARD_VIRGIN (added for the PMS interface,
    /// 016): the card programmer gateway sends 1 when the card on it has not been written yet.
    /// </summary>
    [ComVisible(true)]
    public enum CardVirginInformation
    {
        ciPresentUnwritenSmartCard = 1
    }
}
