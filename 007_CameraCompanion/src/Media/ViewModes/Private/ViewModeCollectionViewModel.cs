/*
 * View model for the view mode choices of one camera area. The constructor takes its settings from
 * the parameters and creates a selection service for the given dewarping transform. If the
 * collection is linked, it also listens for ViewModeChangedData about the same camera and area. It
 * then builds one item per mode and restores the stored mode. Choosing an item applies the mode to
 * the transform, stores it and updates every item's IsSelected flag. After that it broadcasts the
 * change when linked and local, and finally runs the supplied callback. Modes received from the
 * mediator are applied without broadcasting, so linked collections do not echo changes back and
 * forth.
 */
namespace CameraCompanion.Media.ViewModes.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;

    using ValleRa;

    using CameraCompanion.Cameras;
    using CameraCompanion.Common.Service;

    using Cameras.TiltOrientations;

    using global::Common.Mediating;

    internal class ViewModeCollectionViewModel : ViewModelBase, IViewModeCollectionViewModel, IDisposable
    {
        private readonly CameraId cameraId;
        private readonly bool linkedViewModeCollection;

        private readonly Action actionOnViewModeChanged;
        private readonly ISelectedViewModeSettingService selectedViewModeSettingService;
        private readonly IMediator viewModeChangedMediator;
        private readonly IDisposable viewModeChangedSubscription;

        private readonly IViewModeSelectionService viewModeSelectionService;
        private readonly string areaIdentifier;
        private readonly TiltOrientation tiltOrientation;

        public ViewModeCollectionViewModel(
          ViewModeCollectionViewModelParameters parameters,
          ISelectedViewModeSettingService selectedViewModeSettingService,
          IMediator viewModeChangedMediator,
          IProvider<IDewarpingTransform, IViewModeSelectionService> viewModeSelectionProvider)
        {
            Parameter.RequiresNotNull(parameters);

            cameraId = parameters.CameraId;
            areaIdentifier = parameters.AreaIdentifier;
            linkedViewModeCollection = parameters.LinkedViewModeCollection;
            actionOnViewModeChanged = parameters.ActionOnViewModeChanged;
            tiltOrientation = parameters.TiltOrientation;
            this.selectedViewModeSettingService = selectedViewModeSettingService;
            this.viewModeChangedMediator = viewModeChangedMediator;
            viewModeSelectionService = viewModeSelectionProvider.Create(parameters.DewarpingTransform);

            if (linkedViewModeCollection)
            {
                // Only messages for this camera and area are applied. If the mediator hands a
                // sender its own message back, SelectViewMode returns early because that mode is
                // already selected.
                viewModeChangedSubscription = viewModeChangedMediator.DataObservable<ViewModeChangedData>()
                  .Where(viewModeChanged => viewModeChanged.CameraId == cameraId && viewModeChanged.AreaIdentifier == areaIdentifier)
                  .Subscribe(viewModeChanged => SelectViewMode(viewModeChanged.NewViewMode, false));
            }

            // The items must exist before LoadPreviouslySelectedViewMode, which searches this
            // list.
            ViewModes = GetViewModeViewModels(tiltOrientation);

            LoadPreviouslySelectedViewMode();
        }

        public IReadOnlyList<ViewModeViewModel> ViewModes { get; }

        public Visibility ViewModeListVisibility
        {
            get
            {
                if (!IsViewModesSupported)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public bool IsSelectedViewModeSingleView => SelectedViewMode.IsSingleViewMode();

        private ViewMode SelectedViewMode => viewModeSelectionService.GetSelectedViewMode();

        /// <summary>
        /// The default TiltOrientation value counts as unsupported and collapses the whole list.
        /// </summary>
        private bool IsViewModesSupported => tiltOrientation != default(TiltOrientation);

        public void Dispose()
        {
            // The subscription is null when the collection is not linked.
            viewModeChangedSubscription?.Dispose();
        }

        private void LoadPreviouslySelectedViewMode()
        {
            // The lookup also deletes a record that another camera left for this area.
            if (selectedViewModeSettingService.TryGetSelectedViewMode(cameraId, areaIdentifier, out ViewMode storedViewMode))
            {
                // A stored mode is applied both to the item flag and to the transform.
                ViewModes.First(viewMode => viewMode.ViewMode == storedViewMode).IsSelected = true;
                viewModeSelectionService.SetSelectedViewMode(storedViewMode);
            }
            else
            {
                // Without a stored mode, only the Single item is marked. The transform's ViewType
                // is left as it is.
                ViewModes.First(viewMode => viewMode.ViewMode == ViewMode.Single).IsSelected = true;
            }

            // Refreshes derived properties such as IsSelectedViewModeSingleView after the
            // selection has been set up.
            NotifyAllPropertiesChanged();
        }

        private IReadOnlyList<ViewModeViewModel> GetViewModeViewModels(TiltOrientation orientation)
        {
            // SingleOverview is never offered as a choice. Each item's command selects its mode
            // with sendNotification true.
            return ViewModeHelper.GetExistingViewModes().Where(viewMode => viewMode != ViewMode.SingleOverview)
              .Select(viewMode => new ViewModeViewModel(viewMode, orientation, () => SelectViewMode(viewMode, true))).ToList();
        }

        private void SelectViewMode(ViewMode viewMode, bool sendNotification)
        {
            // Re-selecting the current mode does nothing: it is not stored or broadcast, and the
            // callback does not run.
            if (viewMode == viewModeSelectionService.GetSelectedViewMode())
            {
                return;
            }

            viewModeSelectionService.SetSelectedViewMode(viewMode);
            selectedViewModeSettingService.StoreSelectedViewMode(cameraId, areaIdentifier, viewMode);

            foreach (ViewModeViewModel viewModeViewModel in ViewModes)
            {
                viewModeViewModel.IsSelected = viewModeViewModel.ViewMode == viewMode;
            }

            if (linkedViewModeCollection && sendNotification)
            {
                viewModeChangedMediator.NotifyNewData(new ViewModeChangedData(cameraId, areaIdentifier, viewMode));
            }

            // The callback runs for both local and mediator-driven changes.
            actionOnViewModeChanged();
        }
    }
}
