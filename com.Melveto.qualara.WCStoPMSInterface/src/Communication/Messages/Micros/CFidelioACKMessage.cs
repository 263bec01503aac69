/*
 * Acknowledgement message whose text is empty, because DoGetMessageString appends nothing.
 */
using System.Text;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    internal class CFidelioACKMessage : CFidelioBaseMessage
    {
        #region Protected Methods

        protected override void DoGetMessageString(StringBuilder sb)
        {
        }

        #endregion Protected Methods
    }
}
