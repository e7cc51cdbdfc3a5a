using System.Threading;

namespace CameraCompanion.Session
{
    /// <summary>
    /// Provides a <see cref="CancellationTokenSource"/> to <see cref="SiteSessionService"/>. Needed to be able to cancel <see cref="CancellationTokenSource"/> while session is
    /// ending.
    /// </summary>
    public interface ISessionEndingCancellationProvider
    {
        /// <summary>
        /// Returns a new source that can be cancelled while the session is ending.
        /// </summary>
        CancellationTokenSource Create();
    }
}
