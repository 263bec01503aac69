/*
 * Base exception for licensing errors, built on ApplicationException, with constructors for no
 * message, a message, or a message with an inner exception.
 */
using System;

namespace com.Melveto.Licencing
{
	[Serializable]
	public class CLicencingException : System.ApplicationException
	{
		public CLicencingException() : base()
		{
		}

		public CLicencingException(String message) : base(message)
		{
		}

		public CLicencingException(String message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Rebuilds the exception's state, including message and inner exception, when a serialized
		/// instance is read back.
		/// </summary>
		public CLicencingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

	}

}
