/*
 * Operation that carries a message and a time and, when run against a licence, raises that
 * licence's Notify event with them. Its code is always NOTIFY. Both fields are hashed and written
 * as XML attributes, the time as ticks.
 */
using System;
using System.Text;
using System.Xml;

namespace com.Melveto.Licencing
{
    public sealed class COperationNotify : COperation
    {
        private DateTime zdatUTCWhen;
        private string zsMessage;

        public COperationNotify()
            : base("NOTIFY")
        {
        }

        public DateTime UTCWhen { get { return zdatUTCWhen; } set { zdatUTCWhen = value; } }
        public string Message { get { return zsMessage; } set { zsMessage = value; } }
        public override string Content
        {
            // Shows only the day, month and year of the time, using the current culture's date
            // separator.
            get { return "Message=[" + this.Message + "] Data=[" + zdatUTCWhen.ToString("dd/MM/yyyy") + "]"; }
        }

        /// <summary>
        /// The result is the code, then the ticks, then the message, for example "NOTIFY" followed
        /// by the tick count and the text, so changing either field alters the message hash.
        /// </summary>
        protected internal override string CreateHashSource()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.CreateHashSource());
            sb.Append(zdatUTCWhen.Ticks.ToString());
            sb.Append(zsMessage);

            return sb.ToString();
        }
        protected internal override void DoSerialize(XmlElement elemOperation)
        {
            base.DoSerialize(elemOperation);
            //Elements
            elemOperation.SetAttribute("UTCWhen", zdatUTCWhen.Ticks.ToString());
            elemOperation.SetAttribute("Message", zsMessage);
        }

        protected internal override void DoDeserialize(XmlElement elemOperation)
        {
            base.DoDeserialize(elemOperation);
            //Elements
            zdatUTCWhen = new DateTime(Int64.Parse(elemOperation.GetAttribute("UTCWhen")));
            zsMessage = elemOperation.GetAttribute("Message");

        }

        protected internal override void Execute(CLicence Licence)
        {
            Licence.DoNotify(new CNotifyEventArgs(zsMessage, zdatUTCWhen));
        }
    }
}
