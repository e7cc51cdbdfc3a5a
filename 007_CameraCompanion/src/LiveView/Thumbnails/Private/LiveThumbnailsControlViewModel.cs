/*
 * Backs the live thumbnail strip: it exposes the shared live camera collection through a sorted
 * view and keeps SelectedCamera in step with the live cameras service in both directions. A user
 * selection is pushed to the service, and while the view is loaded the service's selection
 * notifications are written back into SelectedCamera. The show-video flag is read from and written
 * to the thumbnail display service.
 */
using System;
using System.ComponentModel;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CameraCompanion.LiveView.Private;

namespace CameraCompanion.LiveView.Thumbnails.Private
{
    [SingleInstance]
    internal class LiveThumbnailsControlViewModel : ViewModelBase
    {
        private readonly IThumbnailDisplayService thumbnailDisplayService;
        private readonly ILiveCamerasService liveCamerasService;
        private IDisposable selectedCameraChangedSubscription;

        public LiveThumbnailsControlViewModel(
            IThumbnailDisplayService thumbnailDisplayService,
            ILiveCamerasService liveCamerasService,
            Cameras.CameraSortOrder.ISortedCameraCollectionViewProvider sortedCameraCollectionProvider)
        {
            this.thumbnailDisplayService = thumbnailDisplayService;
            this.liveCamerasService = liveCamerasService;

            // Depends on liveCamerasService already being assigned, since Cameras reads the
            // collection from it; the view sorts that live collection rather than a copy.
            this.SortedCameraCollectionView = sortedCameraCollectionProvider.CreateCollectionView<ILiveCameraViewModel>(this.Cameras);
            // This goes through the setter, so a non-null initial selection is also passed back to
            // the service.
            this.SelectedCamera = liveCamerasService.SelectedCameraViewModel;
        }

        public ICollectionView SortedCameraCollectionView { get; }

        public bool ShowVideoInThumbnails
        {
            get => this.thumbnailDisplayService.ShowVideoInThumbnails;
            set => this.thumbnailDisplayService.ShowVideoInThumbnails = value;
        }

        public ILiveCameraViewModel SelectedCamera
        {
            get => this.Get<ILiveCameraViewModel>();
            set
            {
                // Null is ignored and an unchanged value returns early; when the service's
                // notification delivers the camera just set, this check stops it from being
                // written back again.
                if (value == this.SelectedCamera || value == null)
                {
                    return;
                }

                this.Set(value);
                // The service is informed only after the new value is stored, so a notification it
                // raises finds SelectedCamera already equal and returns at the check above.
                liveCamerasService.SetSelectedCameraViewModel(value, true);
            }
        }

        public ConcurrentObservableCollection<ILiveCameraViewModel> Cameras => this.liveCamerasService.Cameras;

        /// <inheritdoc />
        public override void OnLoaded()
        {
            // Service selection changes reach this view model only between OnLoaded and
            // OnUnloaded.
            this.selectedCameraChangedSubscription = this.liveCamerasService.SelectedLiveCameraChanged.Subscribe(this.OnCameraSelectionChanged);
            base.OnLoaded();
        }

        /// <inheritdoc />
        public override void OnUnloaded()
        {
            this.selectedCameraChangedSubscription?.Dispose();
            // Clearing the field makes a second OnUnloaded skip disposal, and OnLoaded creates a
            // fresh subscription.
            this.selectedCameraChangedSubscription = null;
            base.OnUnloaded();
        }

        /// <summary>
        /// Updates the view model to mirror the new camera
        /// </summary>
        /// <param name="selectedLiveCameraChangeNotification"></param>
        private void OnCameraSelectionChanged(SelectedLiveCameraChangeNotification selectedLiveCameraChangeNotification)
        {
            this.SelectedCamera = selectedLiveCameraChangeNotification.CameraViewModel;
        }
    }
}
