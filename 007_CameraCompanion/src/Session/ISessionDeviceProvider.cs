using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Session
{
    /// <summary>
    /// Service that provides a list of started session devices
    /// to <see cref="ISiteSessionService" /> when starting a session.
    /// </summary>
    public interface ISessionDeviceProvider
    {
        /// <summary>
        /// Indicates if the creating the session device list and starting a session that should take place, or if the session should be aborted.
        /// </summary>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns>Tuple of a boolean indicating whether to start the session and an <see cref="IImmutableList{T}" /> of <see cref="StartSessionDevice"/> s.</returns>
        /// <remarks>
        /// This method is only valid to use if the session is started in <see cref="Sites.Access.User.UserAccessLevel.Operator"/> time
        /// mode. For <see cref="Sites.Access.User.UserAccessLevel.Administrator"/> this method will always
        /// return a tuple of <c>true</c> and an empty list of <see cref="StartSessionDevice"/> s.
        /// </remarks>
        Task<(bool success, IImmutableList<StartSessionDevice> sessionDevices)> CreateSessionDeviceListAsync(CancellationToken ct);
    }
}
