/*
 * Presents one camera as an entry in a full-screen camera picker. Its name comes from the name
 * service at construction, or is placeholder text for an EmptyCamera, and is replaced whenever the
 * service publishes a name for this camera's id. Selecting the entry, through IsSelected or
 * SelectCameraCommand, raises IsSelectedChanged. Dispose ends the rename subscription.
 */
namespace CameraCompanion.LiveView.FullScreen.Private
{
    using System;
    using System.Reactive.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.UI.Mvvm;
    using CameraCompanion.Cameras;
    using CameraCompanion.Devices.Name;
    using CameraCompanion.Properties;

    internal class SelectableCameraViewModel : ViewModelBase, ISelectableCameraViewModel
    {
        private readonly IDisposable renameSubscription;

        public SelectableCameraViewModel(Camera camera, INameService nameService)
        {
            Parameter.RequiresNotNull(camera);

            this.Camera = camera;

            this.SelectCameraCommand = new RelayCommand(this.SelectCamera);

            this.renameSubscription = nameService.CameraNameObservable
                .Where(n => n.CameraId == this.Camera.Id)
                .Subscribe(n => this.CameraName = n.Name);

            this.CameraName = this.Camera is EmptyCamera
                ? Resources.FullScreen_CameraSelection_Empty
                : nameService.GetNameOrEmpty(camera.Id);
        }

        public event EventHandler<SelectedStateChangedEventArgs> IsSelectedChanged;

        public string CameraName
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        public bool IsSelected
        {
            get => this.Get<bool>();
            // The event is raised after every assignment of true, even when the entry is already
            // selected, and assigning false raises nothing.
            set
            {
                this.Set(value);
                if (value)
                {
                    this.OnSelectableItemSelected();
                }
            }
        }

        public System.Windows.Input.ICommand SelectCameraCommand { get; }

        public Camera Camera { get; }

        public void Dispose()
        {
            this.renameSubscription.Dispose();
        }

        protected virtual void OnSelectableItemSelected()
        {
            this.RaiseEvent(this.IsSelectedChanged);
        }

        /// <summary>
        /// The action is read from IsSelected at raise time, so when raised from the setter it is
        /// always Select.
        /// </summary>
        private void RaiseEvent(EventHandler<SelectedStateChangedEventArgs> handler)
        {
            handler?.Invoke(this, new SelectedStateChangedEventArgs(
                                      this.IsSelected ? SelectionAction.Select : SelectionAction.Unselect));
        }

        /// <summary>
        /// The command only selects; it never deselects an entry that is already selected.
        /// </summary>
        private void SelectCamera()
        {
            if (!this.IsSelected)
            {
                this.IsSelected = true;
            }
        }
    }
}
