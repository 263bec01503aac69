/*
 * Base for key-creation commands: it holds the card, card-programmer and default-common-access
 * inputs a subclass sends to the receiver, and exposes the resulting tag code and expiration date.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using Melveto.Classes;
 
namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    internal abstract class CWCSAbstractCreateKeyCommand : CWCSAbstractCommand, IWCSCreateKeyCommand
    {
        protected String zCardCode = String.Empty;
        protected String zCardProgrammerCode = String.Empty;
        protected bool zAddDefaultCommonAccesses;
        /// <summary>
        /// Unlike the other strings here, zTagCode starts null, so TagCode returns null until a
        /// subclass assigns it.
        /// </summary>
        protected String zTagCode;
        public String TagCode
        {
            get { return zTagCode; }
        }
        protected DateTime zExpirationDate;
        public DateTime ExpirationDate
        {
            get { return zExpirationDate; }
        }

        internal CWCSAbstractCreateKeyCommand()
        {
        }
    }
}
