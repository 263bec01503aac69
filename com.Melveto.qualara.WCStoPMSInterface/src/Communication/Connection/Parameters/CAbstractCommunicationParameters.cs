/*
 * Abstract base whose only member, IsNull, lets subclasses report whether their settings are still
 * unset.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Parameters
{
    public abstract class CAbstractCommunicationParameters
    {
        public abstract Boolean IsNull();
    }
}
