/*
 * Reads the current session status asynchronously and takes no inputs.
 */
using System.Threading.Tasks;

namespace CameraCompanion.ConnectSignIn
{
    internal interface ISessionStatusService
    {
        Task<SessionStatus> GetSessionStatusAsync();
    }
}
