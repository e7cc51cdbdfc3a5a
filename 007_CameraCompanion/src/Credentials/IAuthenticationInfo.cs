using System.Net;

namespace CameraCompanion.Credentials
{
    public interface IAuthenticationInfo
    {
        NetworkCredential Credentials { get; }

        Common.Constants.AuthenticationMode AuthenticationMode { get; }
    }
}
