/*
 * Keeps one include rectangle and three exclude rectangles in step with the overlay's pixel size.
 * RectOverlayControl feeds its new size into Width and Height. Each change rescales every
 * rectangle by the relative change, so the areas keep their place on the video.
 * InitializeDetectionAreas maps normalized rectangles onto the current size, so it depends on
 * Width and Height already being set.
 */
namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite.RectangleOverlay.Private
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Class RectOverlayControlViewModel containing logic for page rectoverlaycontrol.
    /// </summary>
    internal class RectOverlayControlViewModel : ViewModelBase, IRectOverlayControlViewModel
    {
        private const double DimensionComparisonThreshold = 0.001;

        private const int MaxNumberOfExcludedAreas = 3;

        /// <summary>
        /// Initializes a new instance of the <see cref="RectOverlayControlViewModel"/> class.
        /// </summary>
        /// <param name="rectangleViewModelProvider">Provider for creating <see cref="RectangleControlViewModel"/> objects.</param>
        public RectOverlayControlViewModel(Func<IRectangleControlViewModel> rectangleViewModelProvider)
        {
            this.IncludeAreaViewModel = rectangleViewModelProvider();
            var excludeAreaViewModels = new List<IRectangleControlViewModel>();
            for (var i = 0; i < MaxNumberOfExcludedAreas; i++)
            {
                excludeAreaViewModels.Add(rectangleViewModelProvider());
            }

            this.ExcludeAreaViewModels = excludeAreaViewModels;
            // Starting at 1 gives the setters a nonzero base for the ratio.
            this.Height = 1;
            this.Width = 1;
        }

        public IRectangleControlViewModel IncludeAreaViewModel { get; }

        public IReadOnlyList<IRectangleControlViewModel> ExcludeAreaViewModels { get; }

        /// <summary>
        /// A value of 2 shows the first two exclude rectangles and hides the third. Values of 3 or
        /// more show all three, and 0 or less hides all.
        /// </summary>
        public int NumberOfExcludedAreas
        {
            get => Get<int>();

            set
            {
                for (var i = 0; i < MaxNumberOfExcludedAreas; i++)
                {
                    ExcludeAreaViewModels[i].RectangleIsVisible = i < value;
                }

                Set(value);
            }
        }

        public double Height
        {
            get => Get<double>();

            set
            {
                // A zero size is ignored, so the stored size never becomes zero and later ratios
                // never divide by it.
                if (value.Equals(0))
                {
                    return;
                }

                if (Math.Abs(value - Height) <= DimensionComparisonThreshold
                    || Height.Equals(0))
                {
                    Set(value);
                    return;
                }

                // The factor is computed before Set because it needs the old height. For example,
                // going from 200 to 300 gives 0.5, so each rectangle's height and top grow by
                // half. Hidden rectangles are scaled too, so they fit when shown.
                IncludeAreaViewModel.Scale(0, (value - Height) / Height);
                foreach (var viewModel in ExcludeAreaViewModels)
                {
                    viewModel.Scale(0, (value - Height) / Height);
                }

                Set(value);
            }
        }

        /// <summary>
        /// Going from 400 to 200 gives a factor of -0.5, which halves each rectangle's width and
        /// left.
        /// </summary>
        public double Width
        {
            get => Get<double>();

            set
            {
                if (value.Equals(0))
                {
                    return;
                }

                if (Math.Abs(value - Width) <= DimensionComparisonThreshold 
                    || Width.Equals(0))
                {
                    Set(value);
                    return;
                }

                // Same scheme as Height, applied to the horizontal telvonex only.
                IncludeAreaViewModel.Scale((value - Width) / Width, 0);
                foreach (var viewModel in ExcludeAreaViewModels)
                {
                    viewModel.Scale((value - Width) / Width, 0);
                }

                Set(value);
            }
        }

        public void InitializeDetectionAreas(Rect includeArea, IReadOnlyList<Rect> excludeAreas)
        {
            // The Rect is read with -1 as the top left and 2 as the full span. On 800 by 600,
            // Rect(-1, -1, 2, 2) becomes (0, 0, 800, 600).
            var transformedRectangle = RectangleMath.TransformToComputerWindowCoordinatesForVmdLite(includeArea, Width, Height);

            IncludeAreaViewModel.Left = transformedRectangle.X;
            IncludeAreaViewModel.Top = transformedRectangle.Y;
            IncludeAreaViewModel.Width = transformedRectangle.Width;
            IncludeAreaViewModel.Height = transformedRectangle.Height;
            IncludeAreaViewModel.RectangleIsVisible = true;

            for (var i = 0; i < MaxNumberOfExcludedAreas; i++)
            {
                // Slots beyond the given count fall back to VmdLiteConfigurationHelper defaults,
                // and entries past the third are ignored. Visibility is left to
                // NumberOfExcludedAreas.
                var rectangle = i < excludeAreas.Count ? excludeAreas[i] : VmdLiteConfigurationHelper.DefaultExcludeAreas[i];
                var transformedExcludeAreaRectangle =
                    RectangleMath.TransformToComputerWindowCoordinatesForVmdLite(rectangle, Width, Height);

                ExcludeAreaViewModels[i].Left = transformedExcludeAreaRectangle.X;
                ExcludeAreaViewModels[i].Top = transformedExcludeAreaRectangle.Y;
                ExcludeAreaViewModels[i].Width = transformedExcludeAreaRectangle.Width;
                ExcludeAreaViewModels[i].Height = transformedExcludeAreaRectangle.Height;
            }
        }
    }
}
