/*
 * Reports whether the app runs in offline mode, reading OfflineModeConstants once when the
 * instance is built.
 */
namespace CameraCompanion.OfflineMode.Private
{
    using Telvonex.Core.DependencyInjection;

    internal class OfflineState : IOfflineState
    {
        public OfflineState()
        {
            this.IsOfflineMode = OfflineModeConstants.IsOfflineModeEnabled;
        }

        public bool IsOfflineMode { get; }
    }
}
