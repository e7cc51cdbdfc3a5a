/*
 * Signals an onboarding failure. When the inner exception is a VapixException, it is also exposed
 * through the VapixException property and written into serialization data under the key
 * VapixException.
 */
using Telvonex.Vapix;
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    /// <summary>
    /// Thrown when something went wrong with onboarding device
    /// </summary>
    [Serializable]
    internal sealed class OnboardingException : Exception
    {
        public OnboardingException(string message, Exception innerException = null) :
            base(message, innerException)
        {
            if (innerException != null)
            {
                // The as cast leaves the property null for any inner exception of another type.
                VapixException = innerException as VapixException;
            }
        }

        public VapixException VapixException { get; }

        #region Serializable

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("VapixException", VapixException);
        }

        #endregion
    }
}
