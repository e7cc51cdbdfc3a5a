/*
 * Keeps a UI collection of per-camera playback item view models in step with session device
 * notifications, and mirrors the selected camera in both directions with the playback service.
 * Added cameras are wrapped through the item provider, while removed ones are matched by camera
 * Id, taken out and disposed. After either change, if nothing is selected, the first item in the
 * collection becomes selected. Setting SelectedCamera pushes the choice to the playback service,
 * and while loaded, the service's SelectedCameraChanged event pulls its choice back by Id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSortOrder;
using CameraCompanion.Media.Status;
using CameraCompanion.Recordings.Playback;
using CameraCompanion.Recordings.Private;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;

namespace CameraCompanion.Recordings.Thumbnails.Private
{
	[SingleInstance]
	internal class CameraSelectionControlViewModel : ViewModelBase, ICameraSelectionControlViewModel
	{
		private readonly IPlaybackService playbackService;
		private readonly Func<Camera, IItemPlaybackControlViewModel> itemPlaybackProvider;
		private readonly IThumbnailDisplayService thumbnailDisplayService;
		/// <summary>
		/// Serialises AddCameras and RemoveCameras so list edits and the selection fix-up happen
		/// together; the selection setter and the service event handler do not take this lock.
		/// </summary>
		private readonly object syncList = new object();
		
		public CameraSelectionControlViewModel(IPlaybackService playbackService, Func<Camera, IItemPlaybackControlViewModel> itemPlaybackProvider, IThumbnailDisplayService thumbnailDisplayService,
			ISessionDeviceNotifier sessionDeviceNotifier, IDispatcherService dispatcherService, ISortedCameraCollectionViewProvider sortedCameraCollectionProvider)
		{
			this.playbackService = playbackService;
			this.itemPlaybackProvider = itemPlaybackProvider;
			this.thumbnailDisplayService = thumbnailDisplayService;

			Cameras = new ConcurrentObservableCollection<IItemPlaybackControlViewModel>(dispatcherService);

			sessionDeviceNotifier.SessionDeviceChanged
				.WhereCameras()
				.Subscribe(n => OnCameraCollectionChanged(n.Item1, n.Item2));

			SortedCameraCollectionView = sortedCameraCollectionProvider.CreateCollectionView(Cameras);
		}

		public virtual bool ShowVideoInThumbnails
		{
			get => thumbnailDisplayService.ShowVideoInThumbnails;
			set => thumbnailDisplayService.ShowVideoInThumbnails = value;
		}

		public ConcurrentObservableCollection<IItemPlaybackControlViewModel> Cameras { get; }

		public IItemPlaybackControlViewModel SelectedCamera
		{
			get => Get<IItemPlaybackControlViewModel>();
			set
			{
				// Reference comparison, so reassigning the current item sends nothing to the
				// playback service and cannot bounce back through
				// PlaybackServiceSelectedCameraChanged.
				if (value != SelectedCamera)
				{
					Set(value);

					if (value == null)
					{
						Log.Info("Selected camera: null");
						playbackService.SetSelectedCamera(null);
						return;
					}

					Log.Info("Selected camera: {0}", value.Camera);
					playbackService.SetSelectedCamera(value.Camera);
				}
			}
		}

		public string SelectedCameraName => SelectedCamera?.CameraName ?? string.Empty;

		public ICollectionView SortedCameraCollectionView { get; }
		
		public override void OnLoaded()
		{
			base.OnLoaded();
			// Service-side selection changes are mirrored only between OnLoaded and OnUnloaded.
			playbackService.SelectedCameraChanged += PlaybackServiceSelectedCameraChanged;
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();
			playbackService.SelectedCameraChanged -= PlaybackServiceSelectedCameraChanged;
		}

		private void OnCameraCollectionChanged(SessionDeviceNotification notification, IImmutableList<Camera> cameras)
		{
			// Notification types other than added and removing are ignored.
			switch (notification)
			{
				case SessionDeviceAddedNotification _:
					AddCameras(cameras);
					break;
				case SessionDeviceRemovingNotification _:
					RemoveCameras(cameras);
					break;
			}
		}

		private void AddCameras(IImmutableList<Camera> camerasToAdd)
		{
			lock (syncList)
			{
				foreach (var camera in camerasToAdd)
				{
					Cameras.Add(itemPlaybackProvider(camera));
				}

				if (SelectedCamera is null)
				{
					SelectedCamera = Cameras.FirstOrDefault();
				}
			}
		}

		private void RemoveCameras(IImmutableList<Camera> camerasToRemove)
		{
			lock (syncList)
			{
				// Each camera is mapped to its item by Id; a camera with no item yields null,
				// which the check below skips.
				foreach (IItemPlaybackControlViewModel itemToRemove in camerasToRemove.Select(FindCamera))
				{
					// Selection is cleared before the item is removed and disposed, so the service
					// is told no camera is selected before that item goes away.
					if (SelectedCamera == itemToRemove)
					{
						SelectedCamera = null;
					}

					if (itemToRemove != null)
					{
						Cameras.Remove(itemToRemove);
						itemToRemove.Dispose();
					}
				}

				// For example, removing selected camera A from [A, B] clears the selection and
				// then selects B; removing the last camera leaves it null.
				if (SelectedCamera is null)
				{
					SelectedCamera = Cameras.FirstOrDefault();
				}
			}
		}

		private IItemPlaybackControlViewModel FindCamera(Camera camera)
		{
			return Cameras.FirstOrDefault(viewModel => viewModel.Camera.Id == camera.Id);
		}

		private void PlaybackServiceSelectedCameraChanged(object sender, EventArgs e)
		{
			if (playbackService.SelectedCamera == null)
			{
				SelectedCamera = null;
			}
			else
			{
				// If the service's camera has no item here, FirstOrDefault gives null and the
				// selection is cleared.
				SelectedCamera = Cameras.FirstOrDefault(camera => camera.Camera.Id == playbackService.SelectedCamera.Id);
			}
		}
	}
}
