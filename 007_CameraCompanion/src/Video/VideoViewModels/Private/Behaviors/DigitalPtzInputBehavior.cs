/*
 * Attaches digital pan/tilt/zoom input to a WPF element through an IDigitalPtzService resolved
 * when the behavior is constructed. Initialize creates mouse and touch handlers bound to that
 * service and gives the service the bound stream controller. It then initializes the service
 * before the two handlers. Uninitialize tears them down in the order service, mouse, touch.
 * Disabling input while the stream is zoomed in asks the service to restore the zoom.
 */
using System.Windows;
using Telvonex.DependencyInjection;
using CameraCompanion.Video.VideoViewModels.Private.Behaviors.Helpers;
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Video.VideoViewModels.Private.Behaviors
{
    internal sealed class DigitalPtzInputBehavior : BehaviorBase<FrameworkElement>
    {
        private static readonly DependencyProperty StreamControllerProperty =
            DependencyProperty.Register(
                nameof(StreamController),
                typeof(IStreamController),
                typeof(DigitalPtzInputBehavior),
                new PropertyMetadata(null, StreamControllerChanged));

        private static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register(
                nameof(IsEnabled),
                typeof(bool),
                typeof(DigitalPtzInputBehavior),
                new PropertyMetadata(true, IsEnabledChanged));

        private readonly IDigitalPtzService digitalPtzService;
        private DigitalPtzMouseHandler? digitalPtzMouseHandler;
        private DigitalPtzTouchHandler? digitalPtzTouchHandler;
        private bool isInitialized;

        /// <summary>
        /// The service comes from ServiceResolver rather than from a constructor argument, and
        /// Resolve is called once for each behavior instance.
        /// </summary>
        internal DigitalPtzInputBehavior() => digitalPtzService = ServiceResolver.Resolve<IDigitalPtzService>();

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
            // A second Initialize without an Uninitialize in between returns here, so the handlers
            // are not created a second time.
            if (isInitialized)
            {
                return;
            }

            digitalPtzMouseHandler = new DigitalPtzMouseHandler(AssociatedObject, digitalPtzService);
            digitalPtzTouchHandler = new DigitalPtzTouchHandler(AssociatedObject, digitalPtzService);
            isInitialized = true;
            // This runs before digitalPtzService.Initialize, so the service already holds the
            // current StreamController, possibly null, when it initializes. It also pushes
            // IsEnabled to the new handlers.
            OnStreamControllerChanged();
            digitalPtzService.Initialize();
            digitalPtzMouseHandler.Initialize();
            digitalPtzTouchHandler.Initialize();
        }

        protected override void Uninitialize()
        {
            isInitialized = false;
            digitalPtzService.Uninitialize();
            digitalPtzMouseHandler!.Uninitialize();
            digitalPtzTouchHandler!.Uninitialize();
        }

        private void OnIsEnabledChanged()
        {
            if (!isInitialized)
            {
                return;
            }

            AssociatedObject.IsManipulationEnabled = IsEnabled;
            digitalPtzMouseHandler!.IsEnabled = IsEnabled;
            digitalPtzTouchHandler!.IsEnabled = IsEnabled;
            // With a null StreamController the lifted comparison is false, so no restore happens.
            // For example, disabling at zoom 2.5 calls RestoreZoom, while disabling at zoom 1.0
            // does not.
            if (!IsEnabled && digitalPtzService.StreamController?.ZoomLevel > 1.0f)
            {
                digitalPtzService.RestoreZoom();
            }
        }

        private static void IsEnabledChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            // The pattern test ignores a change raised on any other DependencyObject type.
            // StreamControllerChanged below casts directly instead, and that cast would throw on a
            // different type.
            if (o is DigitalPtzInputBehavior behavior)
            {
                behavior.OnIsEnabledChanged();
            }
        }

        private static void StreamControllerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((DigitalPtzInputBehavior)d).OnStreamControllerChanged();

        private void OnStreamControllerChanged()
        {
            if (isInitialized)
            {
                digitalPtzService.StreamController = StreamController;
                OnIsEnabledChanged();
            }
        }
    }
}
