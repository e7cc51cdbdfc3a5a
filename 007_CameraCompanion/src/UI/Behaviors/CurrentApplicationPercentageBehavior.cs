/*
 * Sizes a window once, when the behavior attaches, to a fraction of the application's main window.
 * For each axis whose Scale flag is on, the main window's actual size is multiplied by the factor
 * and, if the matching maximum is non-zero, capped by it. Axes with the flag off keep their own
 * size. Later resizing of either window is not tracked.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace CameraCompanion.UI.Behaviors
{
    internal sealed class CurrentApplicationPercentageBehavior : Behavior<Window>
    {
        /// <summary>
        /// Defaults to 1.0, so turning scaling on without setting a factor copies the main window's
        /// size.
        /// </summary>
        public static readonly DependencyProperty ApplicationHeightFactorProperty
            = DependencyProperty.Register(nameof(ApplicationHeightFactor),
                typeof(double),
                typeof(CurrentApplicationPercentageBehavior),
                new PropertyMetadata(1.0));

        /// <summary>
        /// A value of 0 means no cap; any other value is an upper limit in device-independent
        /// units.
        /// </summary>
        public static readonly DependencyProperty MaxHeightProperty
            = DependencyProperty.Register(nameof(MaxHeight),
                typeof(int),
                typeof(CurrentApplicationPercentageBehavior),
                new PropertyMetadata(0));


        /// <summary>
        /// Off by default, so the height is left alone unless this is set.
        /// </summary>
        public static readonly DependencyProperty ScaleHeightProperty
            = DependencyProperty.Register(nameof(ScaleHeight),
                typeof(bool),
                typeof(CurrentApplicationPercentageBehavior),
                new PropertyMetadata(false));

        public static readonly DependencyProperty ApplicationWidthFactorProperty
            = DependencyProperty.Register(nameof(ApplicationWidthFactor),
                typeof(double),
                typeof(CurrentApplicationPercentageBehavior),
                new PropertyMetadata(1.0));

        public static readonly DependencyProperty MaxWidthProperty
            = DependencyProperty.Register(nameof(MaxWidth),
                typeof(int),
                typeof(CurrentApplicationPercentageBehavior),
                new PropertyMetadata(0));


        public static readonly DependencyProperty ScaleWidthProperty
            = DependencyProperty.Register(nameof(ScaleWidth),
                typeof(bool),
                typeof(CurrentApplicationPercentageBehavior),
                new PropertyMetadata(false));

        public bool ScaleHeight
        {
            get => (bool)GetValue(ScaleHeightProperty);
            set => SetValue(ScaleHeightProperty, value);
        }

        public int MaxHeight
        {
            get => (int)GetValue(MaxHeightProperty);
            set => SetValue(MaxHeightProperty, value);
        }

        public double ApplicationHeightFactor
        {
            get => (double)GetValue(ApplicationHeightFactorProperty);
            set => SetValue(ApplicationHeightFactorProperty, value);
        }

        public bool ScaleWidth
        {
            get => (bool)GetValue(ScaleWidthProperty);
            set => SetValue(ScaleWidthProperty, value);
        }

        public int MaxWidth
        {
            get => (int)GetValue(MaxWidthProperty);
            set => SetValue(MaxWidthProperty, value);
        }

        public double ApplicationWidthFactor
        {
            get => (double)GetValue(ApplicationWidthFactorProperty);
            set => SetValue(ApplicationWidthFactorProperty, value);
        }

        protected override void OnAttached()
        {
            // With no main window there is nothing to measure, so the window keeps its size.
            if (Application.Current.MainWindow == null)
            {
                return;
            }

            if (ScaleHeight)
            {
                // ActualHeight is 0 until the main window has been laid out, which would give a
                // height of 0.
                var height = Application.Current.MainWindow.ActualHeight * ApplicationHeightFactor;
                // Example: a main window 900 high with factor 0.5 gives 450; MaxHeight 400 yields
                // 400, and MaxHeight 0 yields 450.
                AssociatedObject.Height = MaxHeight == 0 ? height : Math.Min(height, MaxHeight);
            }

            if (ScaleWidth)
            {
                var width = Application.Current.MainWindow.ActualWidth * ApplicationWidthFactor;
                // Same rule as for height: 1200 wide with factor 0.5 and MaxWidth 500 gives 500.
                AssociatedObject.Width = MaxWidth == 0 ? width : Math.Min(width, MaxWidth);
            }
        }
    }
}
