using System.Threading.Tasks;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect
{
    /// <summary>
    /// Signs the user out of the cloud service.
    /// </summary>
    internal interface ISignOutService
    {
        bool CanSignOut { get; }

        Task TrySignOutAsync();
    }
}
