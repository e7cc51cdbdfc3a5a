
namespace CameraCompanion.Session.Subscriptions
{
    /// <summary>
    /// Implemented by SessionStartedSubscription.
    /// </summary>
    internal interface ISessionStartedSubscription
    {
    }
}
