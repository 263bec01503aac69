/*
 * Exception raised when a read session gets a bad key or a null callback, or when decrypting a
 * report fails; the inner exception carries the cause.
 */
using System;
using System.Runtime.Serialization;

namespace com.Melveto.HidLibrary
{
    public class CHidLibraryExtensionException : Exception
    {
        public CHidLibraryExtensionException() : base() { }
        public CHidLibraryExtensionException(string message) : base(message) { }
        public CHidLibraryExtensionException(string message, Exception innerException) : base(message, innerException) { }
        public CHidLibraryExtensionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
