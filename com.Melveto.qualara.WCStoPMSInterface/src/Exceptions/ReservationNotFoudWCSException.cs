/*
 * Exception type derived from WCSException for a reservation that was not found; it carries only a
 * message.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Exceptions
{
    class ReservationNotFoudWCSException : WCSException
    {
        internal ReservationNotFoudWCSException(String message)
            : base(message)
        {
        }
    }
}
