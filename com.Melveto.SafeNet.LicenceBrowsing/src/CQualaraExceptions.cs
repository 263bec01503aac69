/*
 * Defines the key-error exceptions for the licence browsing library: a base type built on
 * ApplicationException and a more specific invalid-operation type derived from it, each offering
 * the same four constructor shapes.
 */
using System;
using System.Runtime.Serialization;


namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
    /// <summary>
    /// Base type for key failures; catching it also catches the invalid-operation subtype.
    /// </summary>
    public class CQualaraKeyException : ApplicationException
    {
        public CQualaraKeyException() { }
        public CQualaraKeyException(string message) : base(message) { }
        /// <summary>
        /// Keeps the underlying exception so the original cause stays available through
        /// InnerException.
        /// </summary>
        public CQualaraKeyException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Deserialization constructor, which restores message and state from the serialized data
        /// via the base class.
        /// </summary>
        public CQualaraKeyException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    /// <summary>
    /// Derives from CQualaraKeyException, so a catch for the general key error also handles invalid
    /// operations.
    /// </summary>
    public class CQualaraKeyInvalidOperationException : CQualaraKeyException
    {
        public CQualaraKeyInvalidOperationException() { }
        public CQualaraKeyInvalidOperationException(string message) : base(message) { }
        public CQualaraKeyInvalidOperationException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Mirrors the base serialization constructor so the subtype can also be deserialized.
        /// </summary>
        public CQualaraKeyInvalidOperationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
