using System.Net;
using Common;

namespace CameraCompanion.Credentials
{
    internal interface INetworkCredentialsService
    {
        IAuthenticationInfo GetAuthenticationInfo(SerialNumber serialNumber);

        NetworkCredential GetCredentialsOrDefault(SerialNumber serialNumber);

        bool Contains(SerialNumber serialNumber);

        void AddOrUpdate(SerialNumber serialNumber, NetworkCredential networkCredentials, Common.Constants.AuthenticationMode authenticationMode = Common.Constants.AuthenticationMode.Digest);

        bool TryRemove(SerialNumber serialNumber);
    }
}
