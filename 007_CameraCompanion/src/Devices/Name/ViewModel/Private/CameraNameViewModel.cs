/*
 * Edits the name of one camera. CameraName is bound to the view and kept in sync with the name
 * service's stream, filtered to this camera's id. ChangeNameCommand asks the rename service to
 * apply the edited text and, if that fails, restores the name the name service holds. The sync
 * subscription is handed to the disposer and ends when the camera is removed.
 */
namespace CameraCompanion.Devices.Name.ViewModel.Private
{
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;
    using Cameras;
    using Cameras.CollectionChanges;
    using System;
    using System.Reactive.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;

    internal class CameraNameViewModel : ViewModelBase, ICameraNameViewModel
    {
        private readonly Camera camera;
        private readonly IRenameCameraService renameCameraService;
        private readonly INameService nameService;

        public CameraNameViewModel(Camera camera,
                                   IRenameCameraService renameCameraService,
                                   INameService nameService,
                                   IDisposer disposer)
        {
            Parameter.RequiresNotNull(camera);
            this.camera = camera;
            this.renameCameraService = renameCameraService;
            this.nameService = nameService;

            ChangeNameCommand = new RelayCommandAsync(RenameAsync);

            // Name changes from any source overwrite CameraName, including unsaved text the user
            // has typed.
            var subscription = nameService.CameraNameObservable
                                          .Where(d => d.CameraId == camera.Id)
                                          .Subscribe(d => CameraName = d.Name);
            // The disposer owns the subscription, which is why this class does not implement
            // IDisposable.
            disposer.DisposeWhenCameraIsRemoved(subscription, camera.Id);
        }

        public string CameraName { get => Get<string>(); set => Set(value); }

        public ICommand ChangeNameCommand { get; }

        private async Task RenameAsync()
        {
            var done = await renameCameraService.TryRenameAsync(camera, CameraName, CancellationToken.None);
            // If the rename fails and the name service has no name for the camera, the edited text
            // stays as typed.
            if (!done && nameService.TryGetName(camera.Id, out var originalName))
            {
                CameraName = originalName;
            }
        }
    }
}
