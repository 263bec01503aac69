/*
 * Event data carrying a notification message and its UTC time, both set once at construction; a
 * licence passes it to its Notify handlers when a notify operation runs.
 */
using System;

namespace com.Melveto.Licencing
{
    
    public class CNotifyEventArgs : EventArgs
    {
        private string zsMessage;
        private DateTime zdatUTCWhen;

        public CNotifyEventArgs(string sMessage, DateTime datUTCWhen)
        {
            zsMessage = sMessage;
            zdatUTCWhen = datUTCWhen;
        }

        public string Message
        {
            get { return zsMessage; }
        }

        public DateTime UTCWhen
        {
            get { return zdatUTCWhen; }
        }
    }


}
