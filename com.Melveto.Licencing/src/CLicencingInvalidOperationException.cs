/*
 * Gives a licencing exception three constructors, each passing any message and inner exception
 * unchanged to the matching base constructor.
 */
using System;

namespace com.Melveto.Licencing
{

    
    public partial class CLicencingInvalidOperationException
    {
        /// <summary>
        /// Takes no arguments, so the base constructor's defaults apply.
        /// </summary>
        public CLicencingInvalidOperationException()
        { }

        public CLicencingInvalidOperationException(string message) : base(message)
        { }

        public CLicencingInvalidOperationException(string message, Exception innerException)
            : base(message, innerException)
        { }

    }
}
