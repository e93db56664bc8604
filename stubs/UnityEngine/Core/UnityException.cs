// Stand-in for UnityEngine.UnityException: errors the engine raises.
using System;

namespace UnityEngine
{
    /// <summary>An error raised by the engine.</summary>
    public class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>Access to an object that has been destroyed.</summary>
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
}
