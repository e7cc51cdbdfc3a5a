using System;

namespace NorraRia.CloudBridge
{
  /// <summary>
  /// Exception for Cloud Bridge requests
  /// </summary>
  public class CloudBridgeException : Exception
  {
    /// <summary>
    /// Constructor for CloudBridgeException
    /// </summary>
    /// <param name="message">Message</param>
    /// <param name="innerException">Inner exception</param>
    public CloudBridgeException(string message = default, Exception innerException = default)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// Constructor for CloudBridgeException
    /// </summary>
    /// <param name="exception">Inner exception</param>
    public CloudBridgeException(Exception exception)
      : base(exception.Message, exception.InnerException)
    {
    }
  }
}
