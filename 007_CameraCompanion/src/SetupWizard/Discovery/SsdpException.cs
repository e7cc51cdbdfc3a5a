namespace CameraCompanion.SetupWizard.Discovery
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Exception that should be thrown when an error has occured during Ssdp discover
    /// </summary>
    [Serializable]
    public class SsdpException : Exception
    {
        #region Construction

        /// <summary>
        /// The standard set of exception constructors, including the serialization constructor
        /// required for the Serializable attribute to work across boundaries.
        /// </summary>
        public SsdpException()
        {
        }

        public SsdpException(string message)
            : base(message)
        {
        }

        public SsdpException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected SsdpException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
