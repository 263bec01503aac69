/*
 * Gives the partial invalid-operation exception its deserialization constructor, handing
 * serialized state on to the licensing base exception.
 */
using System;

namespace com.Melveto.Licencing
{
	[Serializable]
	public partial class CLicencingInvalidOperationException : CLicencingException
	{
		public CLicencingInvalidOperationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

	}

}
