using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.NorraRia.Users;

namespace CameraCompanion.SignIn.Subscriptions
{
    /// <summary>
    /// The account notifications of each sign-out.
    /// </summary>
    internal interface ISignOutSubscription : ISubscription<AccountChangedNotification>
    {
    }
}
