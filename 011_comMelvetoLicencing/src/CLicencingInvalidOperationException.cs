using System;

namespace com.Melveto.Licencing
{

    
    public class CLicencingInvalidOperationException : Exception
    {
        public CLicencingInvalidOperationException()
        { }

        public CLicencingInvalidOperationException(string message) : base(message)
        { }

        public CLicencingInvalidOperationException(string message, Exception innerException)
            : base(message, innerException)
        { }

    }
}
