/*
 * Event data carrying a card's plant ID, password, type byte and expiration.
 */
using System;

namespace Melveto.TalteTiaPlus
{
    public class CardEventArgs : EventArgs
    {
        public int CardPlantID;
        public int CardPassword;
        public byte CardType;
        public DateTime CardExpiration;
    }
}
