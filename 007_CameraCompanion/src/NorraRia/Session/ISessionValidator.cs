using System.Threading;
using System.Threading.Tasks;
using NorraRia;
using Telvonex.Core.Logging;
using NorraRia.Folders;

namespace CameraCompanion.NorraRia.Session
{
    internal interface ISessionValidator
    {
        Task<SessionValidationResult> ValidateAsync(CancellationToken ct);
    }
}
