/*
 * Exception type with no state of its own; the protected constructor lets serialization rebuild it
 * from a SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace b
{
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        public OpenMPWithMultipleAppdomainsException()
        {
        }

        protected OpenMPWithMultipleAppdomainsException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
