/*
 * Lists a camera's images as selectable view models, marks the one the camera reports as selected,
 * and keeps that mark in step with selection-change notifications for the current camera. Loading
 * runs under an async lock, which lets only one load proceed at a time. Each load clears the list,
 * replaces the subscription, and then fetches the images and the selected index. Choosing an image
 * only asks the service to change the index; the checkmark moves when the matching notification
 * arrives.
 */
namespace CameraCompanion.LiveView.Private;

using System;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Cameras;
using Image = LiveView.Private.LiveCameraView.Image;
using ImageViewModel = LiveView.Private.LiveCameraView.ImageViewModel;

sealed class CameraImageSelectionViewModel : ViewModelBase, ICameraImageSelectionViewModel
{
    private readonly ILiveImageService liveImageService;
    /// <summary>
    /// Makes overlapping LoadImagesAsync calls run one after another instead of mixing their
    /// results.
    /// </summary>
    private readonly AsyncLock reloadImageViewModelsAsyncLock = new();
    private readonly ISelectedImageChangeNotifier selectedImageChangeNotifier;
    private Camera internalCamera;
    private IDisposable selectedImageChangeSubscription;

    public CameraImageSelectionViewModel(
        ILiveImageService liveImageService,
        ISelectedImageChangeNotifier selectedImageChangeNotifier)
    {
        this.liveImageService = liveImageService;
        this.selectedImageChangeNotifier = selectedImageChangeNotifier;
        ChangeImageCommand = new RelayCommandAsync(ChangeImageExecuteAsync);
    }

    public ICommand ChangeImageCommand { get; }

    public ObservableCollection<IImageViewModel> Images
    {
        get => Get<ObservableCollection<IImageViewModel>>(nameof(Images));
        private set => Set(value, nameof(Images));
    }

    public async Task LoadImagesAsync(Camera camera)
    {
        using var dummy = await reloadImageViewModelsAsyncLock.LockAsync();
        internalCamera = camera;
        // Images is cleared first, so the view shows nothing while loading. A null camera leaves
        // it empty, with no subscription.
        Images = null;

        selectedImageChangeSubscription?.Dispose();
        if (internalCamera is null) return;

        // The subscription is made before the images are fetched. A notification that arrives
        // mid-load hits a null Images list and is ignored.
        selectedImageChangeSubscription = selectedImageChangeNotifier.SelectedImageChanged
            .Where(notification => notification.CameraId == internalCamera.Id)
            .Subscribe(OnSelectedImageChanged);

        var images = await liveImageService.GetImagesAsync(internalCamera.Id);
        var viewModels = await CreateViewModelsAsync(internalCamera.Id, images);

        Images = new ObservableCollection<IImageViewModel>(viewModels);
    }

    public void Dispose()
    {
        selectedImageChangeSubscription?.Dispose();
        selectedImageChangeSubscription = null;
    }

    private async Task<IImmutableList<ImageViewModel>> CreateViewModelsAsync(CameraId cameraId,
        IImmutableList<Image> images)
    {
        var imageViewModels = images.Select(x => new ImageViewModel(x.Name, x.Index)).ToImmutableArray();
        var imageIndex = await liveImageService.GetSelectedImageIndexAsync(cameraId);

        // At most one view model may carry the selected index, because SingleOrDefault throws on
        // duplicates. If no image matches, none is marked.
        var selectedImage = imageViewModels.SingleOrDefault(x => x.ImageIndex == imageIndex);
        if (selectedImage is not null)
        {
            selectedImage.IsSelected = true;
        }

        return imageViewModels;
    }

    private async Task ChangeImageExecuteAsync(object obj)
    {
        var imageViewModel = (IImageViewModel)obj;
        // The command parameter must be an IImageViewModel, and a camera must have been loaded
        // first.
        await liveImageService.SetSelectedImageIndexAsync(internalCamera.Id, imageViewModel.ImageIndex);
    }

    private void OnSelectedImageChanged(SelectedImageChangeNotification notification)
    {
        // The notification's camera is checked again against the current camera before the list is
        // touched.
        if (notification.CameraId != internalCamera?.Id) return;
        UpdateViewModelSelection(Images?.ToImmutableArray(), notification.ImageIndex);
    }

    private static void UpdateViewModelSelection(IImmutableList<IImageViewModel> imageViewModels,
        ImageIndex selectedImageIndex)
    {
        var selectedViewModel = imageViewModels?.SingleOrDefault(i => i.ImageIndex == selectedImageIndex);
        // If the index is not in the list, or the list is null, the current selection is left as
        // it is.
        if (selectedViewModel is null) return;

        foreach (var viewModel in imageViewModels)
        {
            viewModel.IsSelected = false;
        }

        selectedViewModel.IsSelected = true;
    }
}
