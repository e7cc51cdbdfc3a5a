/*
 * Lets callers await, cancellably, the completion of sign-out.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Sites.LogIn
{
    public interface ILogOutCompletionService
    {
        Task WaitForSignOutAsync(CancellationToken ct);
    }
}
