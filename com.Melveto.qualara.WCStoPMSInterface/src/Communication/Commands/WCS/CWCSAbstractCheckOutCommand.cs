/*
 * Base for check-out commands: it holds the room number and write-waiting flag that a subclass
 * passes to the receiver, and exposes the operations array the receiver fills in.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using Melveto.Classes;
 
namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    internal abstract class CWCSAbstractCheckOutCommand : CWCSAbstractCommand
    {
        /// <summary>
        /// Null until a subclass's DoProcessExecute runs and the receiver assigns it through an out
        /// argument.
        /// </summary>
        protected PMSRequiredOperation[] zPmsRequiredOperations;
        internal PMSRequiredOperation[] PMSRequiredOperations { get { return zPmsRequiredOperations; } } 
        protected bool zIsWriteWaiting = true;
        protected String zRoomNumber = String.Empty;

        public CWCSAbstractCheckOutCommand()
        {
        }
    }
}
