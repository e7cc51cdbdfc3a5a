/*
 * Defines an exception type that carries only a message.
 */
namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    using System;

    internal class GatewayTimeoutException : Exception
    {
        public GatewayTimeoutException(string message) : base(message)
        {
        }
    }
}
