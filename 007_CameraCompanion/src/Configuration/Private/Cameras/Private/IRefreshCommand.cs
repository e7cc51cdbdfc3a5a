using Telvonex.UI.Mvvm;

namespace CameraCompanion.Configuration.Private.Cameras.Private
{
    /// <summary>
    /// Implemented by RefreshCommand.
    /// </summary>
    internal interface IRefreshCommand : IAsyncCommand
    {
    }
}
