using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Session;
using CameraCompanion.Settings;

namespace CameraCompanion.ConnectSignIn
{
    internal interface ISessionStatusService
    {
        Task<SessionStatus> GetSessionStatusAsync();
    }
}
