/*
 * Agent response error kinds; UnknownError, being first, is the default value.
 */
namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    enum DeviceAgentResponseError
    {
        UnknownError,
        NoError,
        DeviceGatewayTimeoutError
    }
}
