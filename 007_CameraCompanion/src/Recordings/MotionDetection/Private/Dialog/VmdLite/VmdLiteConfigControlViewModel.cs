/*
 * Connects a VMD Lite configuration to the rectangle overlay editor. OnLoaded turns the stored
 * include and exclude point pairs into rectangles and hands them to the overlay.
 * GetNewVmdConfiguration reads the edited rectangles back into a new configuration that keeps the
 * original filter settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm;
using CameraCompanion.Recordings.MotionDetection.Private.Configuration.VmdLite;
using CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite.RectangleOverlay;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite
{
    internal class VmdLiteConfigControlViewModel : ViewModelBase, IVmdLiteConfigControlViewModel
    {
        private readonly IRectOverlayControlViewModel rectOverlayControlViewModel;
        /// <summary>
        /// The choices for how many exclude areas can be shown: 0 through 3.
        /// </summary>
        private readonly List<int> excludeAreaOptions = Enumerable.Range(0, 4).ToList();

        public VmdLiteConfigControlViewModel(
            VmdLiteConfiguration vmdLiteConfiguration,
            IRectOverlayControlViewModel rectOverlayControlViewModel)
        {
            VmdLiteConfiguration = vmdLiteConfiguration;
            this.rectOverlayControlViewModel = rectOverlayControlViewModel;
        }

        public IViewModelBase OverlayControlViewModel => rectOverlayControlViewModel;

        public VmdLiteConfiguration VmdLiteConfiguration { get; }

        public System.Windows.Input.ICommand RemoveSelectedPointCommand => null;

        public IReadOnlyList<int> ExcludeAreaOptions => excludeAreaOptions;

        public int NumberOfExcludedAreas
        {
            get => Get<int>();
            set
            {
                // The check compares against the overlay's count, not this property's stored
                // value, so Set runs only when the overlay actually receives a new count.
                if (rectOverlayControlViewModel.NumberOfExcludedAreas == value)
                {
                    return;
                }

                rectOverlayControlViewModel.NumberOfExcludedAreas = value;
                Set(value);
            }
        }

        public override void OnLoaded()
        {
            var includeArea = VmdLiteRectangleHelper.GetVmdLiteAreaAsRect(VmdLiteConfiguration.DetectionArea);
            var excludeAreas = VmdLiteRectangleHelper.GetVmdLiteExcludeAreasAsRect(VmdLiteConfiguration.ExcludeAreas);

            rectOverlayControlViewModel.InitializeDetectionAreas(includeArea, excludeAreas);
            // Runs after InitializeDetectionAreas, so the count is applied to an overlay that
            // already holds the loaded exclude rectangles.
            NumberOfExcludedAreas = excludeAreas.Count;
        }

        public IVmdConfiguration GetNewVmdConfiguration()
        {
            return VmdLiteRectangleHelper.AddRectOverlayViewModelToVmdLiteConfiguration(
                VmdLiteConfiguration,
                rectOverlayControlViewModel);
        }
    }
}
