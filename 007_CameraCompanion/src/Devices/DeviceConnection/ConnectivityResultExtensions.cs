/*
 * Maps a connectivity check result onto the connection status enum, one to one for Ok,
 * InvalidCredentials and NoContact.
 */
namespace CameraCompanion.Devices.DeviceConnection
{
    public static class ConnectivityResultExtensions
    {
        public static ConnectionStatus ToConnectionStatus(this ConnectivityResult connectivityResult)
        {
            switch (connectivityResult)
            {
                case ConnectivityResult.Ok:
                    return ConnectionStatus.Ok;
                case ConnectivityResult.InvalidCredentials:
                    return ConnectionStatus.InvalidCredentials;
                case ConnectivityResult.NoContact:
                    return ConnectionStatus.NoContact;
                default:
                    // Any other value, including an undefined integer cast to the enum, becomes
                    // Unknown instead of throwing.
                    return ConnectionStatus.Unknown;
            }
        }
    }
}
