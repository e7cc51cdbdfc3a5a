using System.Threading.Tasks;

namespace CameraCompanion.ApplicationUtilities
{
    /// <summary>
    /// Restarts the application with extra arguments.
    /// </summary>
    internal interface IApplicationRestartService
    {
        Task RestartApplicationAsync(params string[] additionalArguments);
    }
}
