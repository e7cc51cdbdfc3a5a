/*
 * Attaches dewarp pan/tilt/zoom input to a WPF element. When the behavior attaches, it builds a
 * mouse handler and a touch handler on the element. It then forwards the bound stream controller's
 * dewarp controller and the enabled flag to both handlers. Property changes that arrive before
 * attachment are skipped by the isInitialized guard. Initialize picks them up by replaying
 * OnStreamControllerChanged, which in turn replays OnIsEnabledChanged.
 */
using System.Windows;
using CameraCompanion.Video.VideoViewModels.Private.Behaviors.Helpers;
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Video.VideoViewModels.Private.Behaviors
{
    internal sealed class DewarpPtzInputBehavior : BehaviorBase<FrameworkElement>
    {
        private static readonly DependencyProperty StreamControllerProperty =
            DependencyProperty.Register(
                nameof(StreamController),
                typeof(IStreamController),
                typeof(DewarpPtzInputBehavior),
                new PropertyMetadata(null, StreamControllerChanged));

        private static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register(
                nameof(IsEnabled),
                typeof(bool),
                typeof(DewarpPtzInputBehavior),
                new PropertyMetadata(true, IsEnabledChanged));

        private DewarpPtzMouseHandler? dewarpPtzMouseHandler;
        private DewarpPtzTouchHandler? dewarpPtzTouchHandler;
        /// <summary>
        /// True only between Initialize and Uninitialize. Both change callbacks check it, so they
        /// do nothing while the handler fields are still null.
        /// </summary>
        private bool isInitialized;

        public IStreamController? StreamController
        {
            get => (IStreamController?)GetValue(StreamControllerProperty);
            set => SetValue(StreamControllerProperty, value);
        }

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        protected override void Initialize()
        {
            dewarpPtzMouseHandler = new DewarpPtzMouseHandler(AssociatedObject);
            dewarpPtzTouchHandler = new DewarpPtzTouchHandler(AssociatedObject);
            // The flag must be set before the replay below; otherwise OnStreamControllerChanged
            // would return without wiring the handlers.
            isInitialized = true;
            OnStreamControllerChanged();
        }

        protected override void Uninitialize()
        {
            isInitialized = false;
            dewarpPtzMouseHandler!.Uninitialize();
            dewarpPtzTouchHandler!.Uninitialize();
        }

        private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((DewarpPtzInputBehavior)d).OnIsEnabledChanged();

        private void OnIsEnabledChanged()
        {
            if (!isInitialized)
            {
                return;
            }

            // WPF raises manipulation events only while IsManipulationEnabled is true, so the same
            // flag gates touch gestures on the element.
            AssociatedObject.IsManipulationEnabled = IsEnabled;
            // These handlers exist only after Initialize, which reapplies the enabled state on
            // attach.
            dewarpPtzMouseHandler!.IsEnabled = IsEnabled;
            dewarpPtzTouchHandler!.IsEnabled = IsEnabled;
        }

        private static void StreamControllerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((DewarpPtzInputBehavior)d).OnStreamControllerChanged();

        private void OnStreamControllerChanged()
        {
            if (isInitialized)
            {
                // The mouse handler gets both the stream controller and its dewarp controller,
                // while the touch handler gets only the dewarp controller. A null StreamController
                // sets them all to null.
                dewarpPtzMouseHandler!.StreamController = StreamController;
                dewarpPtzMouseHandler!.DewarpController = StreamController?.DewarpController;
                dewarpPtzTouchHandler!.DewarpController = StreamController?.DewarpController;
                // Reapplies IsEnabled so newly wired handlers follow the behavior's state. Without
                // it, the mouse handler's IsEnabled would stay at its default of false.
                OnIsEnabledChanged();
            }
        }
    }
}
