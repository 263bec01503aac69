/*
 * Represents the answer sent back after a key delete. One constructor hands a received string to
 * the base class, and the other fills the inherited fields from explicit values.
 * DoGetMessageString writes those fields out as a separator-delimited record that starts with the
 * base class's command identifier in upper case.
 */
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using System;
using System.Text;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    class CFidelioKeyAnswerOnDeleteMessage : CFidelioKeyAnswerMessage
    {
        internal CFidelioKeyAnswerOnDeleteMessage(string message)
            : base(message)
        {
        }

        internal CFidelioKeyAnswerOnDeleteMessage(string reservationNumber, CFidelioConfiguration.AnswerStatus answerStatusIdentifier, string clearText,
                                                  string keyCoder, string workstationID)
        {
            this.reservationNumber.Value = reservationNumber;
            // The enum is not written directly; it is looked up in the configured answer-status
            // collection, and that entry's configured value is stored as text.
            this.answerStatus.Value      = CFidelioConfiguration.Instance.AnswerStatusesColl[answerStatusIdentifier].Value.ToString();
            this.clearText.Value         = clearText;
            // Date and time both come from this single clock reading, so they always describe the
            // same instant and cannot disagree the way two separate reads could around midnight.
            DateTime now = DateTime.Now;
            this.date.Value              = now.ToString(this.date.Type.Format);
            this.time.Value              = now.ToString(this.time.Type.Format);
            this.keyCoder.Value          = keyCoder;
            this.workstationID.Value     = workstationID;
        }

        protected override void  DoGetMessageString(StringBuilder sb)
        {
            sb.Append(CFidelioKeyAnswerMessage.commandID.ToUpperInvariant());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.reservationNumber.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.answerStatus.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.clearText.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.date.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.time.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.keyCoder.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.workstationID.ToString());
            // A separator also follows the last field, so the record ends with a separator.
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
        }
    }
}
