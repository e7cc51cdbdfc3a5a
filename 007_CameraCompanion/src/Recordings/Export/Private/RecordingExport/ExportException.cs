/*
 * Defines the exception type for a failed export. It offers the standard exception constructors:
 * empty, message only, and message with inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport
{
    /// <summary>
    /// Exception which is thrown when the export fails.
    /// </summary>
    [Serializable]
    internal class ExportException : Exception
    {
        public ExportException()
        {
        }

        public ExportException(string message) : base(message)
        {
        }

        public ExportException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Deserialization constructor that goes with the Serializable attribute, so the exception
        /// can be restored from serialized data.
        /// </summary>
        protected ExportException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
