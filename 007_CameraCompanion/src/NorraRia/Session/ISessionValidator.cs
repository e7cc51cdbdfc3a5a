/*
 * Validates the current session, cancellably, and returns a SessionValidationResult.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.NorraRia.Session
{
    internal interface ISessionValidator
    {
        Task<SessionValidationResult> ValidateAsync(CancellationToken ct = default);
    }
}
