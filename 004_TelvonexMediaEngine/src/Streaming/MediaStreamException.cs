namespace Telvonex.MediaEngine.Streaming
{
    using System;
    using MediaEngine_Intermediate_DirectShow;

    /// <summary>
    /// A failure of a stream's native graph, or of an operation run for the stream.
    /// </summary>
    public class MediaStreamException : Exception
    {
        /// <summary>
        /// Constructs a new <see cref="MediaStreamException"/> from the graph's error.
        /// </summary>
        /// <param name="errorInfo">The native graph's error.</param>
        public MediaStreamException(DirectShowErrorInfo errorInfo)
            : base(errorInfo.Message, errorInfo.Exception)
        {
            this.HResult = errorInfo.HResult;
            this.Category = errorInfo.Category;
        }

        /// <summary>
        /// Constructs a new <see cref="MediaStreamException"/>.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one.</param>
        public MediaStreamException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Gets the native error category, 0 when the error did not come from the graph.
        /// </summary>
        public int Category { get; }
    }
}
