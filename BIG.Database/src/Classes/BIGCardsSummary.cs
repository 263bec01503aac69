/*
 * Holds counts for one card type over a range of card numbers. It carries the range bounds plus
 * counters for used, active, registered, not registered, blocked and lost cards, all set by the
 * caller. The only computed value is Total, which is the size of the range.
 */
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public class BIGCardsSummary
    {
        private CardType kind = CardType.UNKNOWN;
        private int rangeFrom = 0;
        private int rangeTo = 0;
        private int used = 0;
        private int active = 0;
        private int notRegistered = 0;
        private int registered = 0;
        private int blocked = 0;
        private int lost = 0;

        public CardType Kind
        {
            get { return this.kind; }
            set { this.kind = value; }
        }
        public int RangeFrom
        {
            get { return this.rangeFrom; }
            set { this.rangeFrom = value; }
        }
        public int RangeTo
        {
            get { return this.rangeTo; }
            set { this.rangeTo = value; }
        }
        public int Total
        {
            // Both ends of the range are counted: RangeFrom 100 and RangeTo 199 give 100. With the
            // defaults of 0 and 0 Total is 1, not 0, and a RangeTo below RangeFrom gives zero or a
            // negative number.
            get { return (rangeTo - rangeFrom + 1); }
        }
        public int Used
        {
            get { return this.used; }
            set { this.used = value; }
        }
        public int Active
        {
            get { return this.active; }
            set { this.active = value; }
        }
        public int Registered
        {
            get { return this.registered; }
            set { this.registered = value; }
        }
        public int NotRegistered
        {
            get { return this.notRegistered; }
            set { this.notRegistered = value; }
        }
        public int Blocked
        {
            get { return this.blocked; }
            set { this.blocked = value; }
        }
        public int Lost
        {
            get { return this.lost; }
            set { this.lost = value; }
        }
    }
}
