/*
 * ConnectionStatus values plus UntrustedCertificate; Unknown is again the zero default.
 */
namespace CameraCompanion.Devices.DeviceConnection
{
    public enum ConnectivityResult
    {
        Unknown,
        Ok,
        NoContact,
        InvalidCredentials,
        UntrustedCertificate
    }
}
