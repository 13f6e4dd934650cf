using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Security;

namespace CrtSupport
{
  /// <summary> Base exception class for all C++/CLI and Managed C++ marshalling exceptions. </summary>
  [Serializable]
  class Exception : System.Exception
  {
      /// <summary>
      /// Lets the serializer rebuild this exception. It is protected because only deserialization
      /// and subclasses call it.
      /// </summary>
      protected Exception(SerializationInfo info, StreamingContext context) : base(info, context) 
      {
      }

      public Exception(string message, System.Exception innerException) : base(message, innerException) {}
      public Exception(string message) : base(message) {}
  }

  /// <summary> Base exception class for exceptions thrown when attempting to load a C++/CLI module. </summary>
  [Serializable]
  class ModuleLoadException : System.Exception
  {
    /// <summary> Points out that the exception is a nested exception. </summary>
    public const string Nested = "A nested exception occurred after the primary exception "
                               + "that caused the C++ module to fail to load.\n";

    /// <summary> Deserialization of a module load exception. </summary>
    protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context) {}

    /// <summary> Construct a module load exception listing an exception that 
    /// caused the thrower to throw a module load exception. </summary>
    /// <param name="message"> The message. </param>
    /// <param name="innerException"> The exception that caused this to be thrown. </param>
    public ModuleLoadException(string message, System.Exception innerException) : base(message, innerException) {}

    /// <summary> Construct a module load exception with a given message. </summary>
    /// <param name="message"> The message. </param>
    public ModuleLoadException(string message) : base(message) {}
  }

  /// <summary> An exception thrown when a module crashes on load, as well as attempting to recover from that exception. </summary>
  [Serializable]
  class ModuleLoadExceptionHandlerException : ModuleLoadException
  {
    /// <summary> The string used to format a module load exception handler exception. </summary>
    private const string formatString = "\n{0}: {1}\n"
                                      + "--- Start of primary exception ---\n"
                                      + "{2}\n"
                                      + "--- End of primary exception ---\n\n"
                                      + "--- Start of nested exception ---\n"
                                      + "{3}\n"
                                      + "--- End of nested exception ---\n";

    /// <summary> The exception that is thrown when cleanup fails while trying to recover from a module load failure. </summary>
    private System.Exception _nestedException = null;

    /// <summary> Deserialization of a module load exception handler exception.  </summary>
    protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) 
                : 
            base(info, context) 
    { _nestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception)); }

    /// <summary> Construct a module load exception handler exception with a given message explaining what happend and giving
    /// the two exceptions that were thrown. </summary>
    /// <param name="message"> The message. </param>
    /// <param name="innerException"> The exception thrown during module load. </param>
    /// <param name="nestedException"> The exception thrown during call to module load exception cleanup. </param>
    public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) 
      : 
        base(message, innerException) 
    { _nestedException = nestedException; }

    /// <summary> Get or set the nested exception that was throw during module cleanup. </summary>
    /// <value> The nested exception. </value>
    public System.Exception NestedException
    {
      get  { return _nestedException; }
      // Can be replaced after construction. ToString and GetObjectData read the current value.
      set  { _nestedException = value; }
    }

    /// <summary> Convert this exception to a string. </summary>
    /// <returns> This exception as a string. </returns>
    public override string ToString()
    {
      // A missing inner or nested exception prints as an empty section instead of throwing, so
      // ToString works on any instance.
      string innerStr = InnerException != null ? InnerException.ToString() : string.Empty;
      string nestedStr = _nestedException != null ? _nestedException.ToString() : string.Empty;
      // Fills formatString with {0} as the runtime type, {1} as the message, {2} as the primary
      // exception and {3} as the nested one. For example, a null nested exception leaves an empty
      // block between its two markers.
      return string.Format(formatString, this.GetType(), Message != null ? Message : string.Empty, innerStr, nestedStr);
    }

    /// <summary> Serialize this ModuleLoadHandlerException object. </summary>
    /// <param name="info"> The info. </param>
    /// <param name="context"> The context. </param>
    [System.Security.SecurityCritical]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    { 
      // The base message and inner exception are written first, and the nested exception is added
      // after them.
      base.GetObjectData(info, context);
      // The key must match the one read by the deserialization constructor, or the nested
      // exception is lost on a round trip.
      info.AddValue("NestedException", _nestedException, typeof(System.Exception)); 
    }

  }
}
