/*
 * Hosts a render window over a WPF element once that element is loaded into a window, and removes
 * it when the element unloads. The attach is queued on the dispatcher at ContextIdle priority, and
 * the resolved render window service receives the element, its window, and the Background, Margin
 * and AutomationId values. Initialize hooks Loaded and Unloaded, and runs the load path at once if
 * the element is already loaded. The owner window and the queued attach operation are the state
 * that load and unload share. On unload, an attach that has not run yet is aborted, and the
 * service is asked to detach only when it reports a window attached for that owner.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;

namespace Telvonex.MediaEngine.UI
{
    public class AttachRenderWindowBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Black is used behind the video unless a binding or setter supplies another brush.
        /// </summary>
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register(nameof(Background), typeof(Brush), typeof(AttachRenderWindowBehavior), new FrameworkPropertyMetadata(Brushes.Black));
        public static readonly DependencyProperty MarginProperty = DependencyProperty.Register(nameof(Margin), typeof(Thickness), typeof(AttachRenderWindowBehavior), new PropertyMetadata(new Thickness(0)));
        public static readonly DependencyProperty AutomationIdProperty = DependencyProperty.Register(nameof(AutomationId), typeof(string), typeof(AttachRenderWindowBehavior), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Resolved once in the constructor, so every behavior instance calls the same service for
        /// attach, query and detach.
        /// </summary>
        private readonly IRenderWindowService renderWindowService;
        private Window ownerWindow;
        /// <summary>
        /// Kept so that OnUnloaded can abort an attach that is still waiting in the dispatcher
        /// queue; it is null when no attach has been queued.
        /// </summary>
        private DispatcherOperation pendingAttach;

        public AttachRenderWindowBehavior()
        {
            renderWindowService = ServiceResolver.Resolve<IRenderWindowService>();
        }

        /// <summary>
        /// Gets or sets the <see cref="Brush"/> color or image that is displayed behind the video stream.
        /// </summary>
        public Brush Background
        {
            get => (Brush)GetValue(BackgroundProperty);
            set => SetValue(BackgroundProperty, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="Thickness"/> clip area that will be displayed.
        /// </summary>
        public Thickness Margin
        {
            get => (Thickness)GetValue(MarginProperty);
            set => SetValue(MarginProperty, value);
        }

        public string AutomationId
        {
            get => (string)GetValue(AutomationIdProperty);
            set => SetValue(AutomationIdProperty, value);
        }        

        protected override void Initialize()
        {
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.Unloaded += OnUnloaded;
            // Loaded does not fire again for an element that is already loaded, so the handler is
            // called directly to still attach the render window.
            if (AssociatedObject.IsLoaded)
            {
                OnLoaded(this, new RoutedEventArgs());
            }
        }

        protected override void Uninitialize()
        {
            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.Unloaded -= OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            ownerWindow = Window.GetWindow(AssociatedObject);
            // With no containing window there is nothing to attach to; ownerWindow stays null, and
            // a later unload then returns early.
            if (ownerWindow == null)
            {
                return;
            }

            // Logic in this method is going to dynamically change the visual internals of the WPF page.
            // We know DispatcherPriority.ContextIdle should be safe to run layout visual changes.
            pendingAttach = Dispatcher.BeginInvoke(new Action(() =>
            {
                // The dependency property values are read when the queued action runs, not when
                // OnLoaded queued it, so changes made in between are picked up.
                renderWindowService.AttachRenderWindow(new RenderWindowGeometryParameters(
                    AssociatedObject,
                    ownerWindow,
                    Background, 
                    Margin,
                    AutomationId));
            }), DispatcherPriority.ContextIdle);
        }

        private void OnUnloaded(object sender, RoutedEventArgs args)
        {
            // Abort only cancels an operation that has not started; if the attach already ran, the
            // detach below undoes it.
            pendingAttach?.Abort();
            pendingAttach = null;
            if (ownerWindow == null || !renderWindowService.IsRenderWindowAttached(ownerWindow))
            {
                return;
            }
            renderWindowService.DetachRenderWindow(ownerWindow);
            ownerWindow = null;
        }
    }
}
