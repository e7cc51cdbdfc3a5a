/*
 * Exception type for stream transcoding errors, with the standard constructors: no arguments, a
 * message, a message with an inner exception, and the serialization constructor used when an
 * instance is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding
{
    [Serializable]
    internal class TranscodeStreamException : Exception
    {
        public TranscodeStreamException()
        {
        }

        public TranscodeStreamException(string message)
            : base(message)
        {
        }

        public TranscodeStreamException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public TranscodeStreamException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
