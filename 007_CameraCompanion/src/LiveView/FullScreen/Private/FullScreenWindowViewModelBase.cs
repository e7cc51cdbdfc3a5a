/*
 * Shared base for full-screen window view models. OnLoaded maximizes the window, subscribes to
 * power-mode and render-tier events, starts the cursor-hide timer and keeps the machine awake.
 * OnUnloaded undoes each of these steps. The mouse-move command brings the cursor back only when
 * the pointer has actually moved. Subclasses supply the content and caption and may override the
 * two event handlers.
 */
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Microsoft.Win32;
using Telvonex.Core.Logging;
using System;
using System.Windows.Media;

namespace CameraCompanion.LiveView.FullScreen.Private
{
    internal abstract class FullScreenWindowViewModelBase : DialogViewModelBase, IFullScreenWindowViewModel
    {
        private readonly IMouseCursorHandler mouseCursorHandler;
        private readonly IPowerModeService powerModeService;
        private readonly ICommand mouseMoveCommand;
        /// <summary>
        /// Position from the previous mouse-move event, kept so that repeated events at the same
        /// point can be ignored.
        /// </summary>
        private Point lastMousePosition;

        public abstract IViewModelBase CurrentContent { get; }
        public abstract string FullScreenText { get; }

        protected FullScreenWindowViewModelBase(IMouseCursorHandler mouseCursorHandler, IPowerModeService powerModeService)
        {
            this.mouseCursorHandler = mouseCursorHandler;
            this.powerModeService = powerModeService;

            // The command parameter is cast with as, so a parameter that is not MouseEventArgs
            // arrives as null and is ignored.
            mouseMoveCommand = new RelayCommand(e => ShowMouseCursor(e as MouseEventArgs));
        }

        public ICommand MouseMoveCommand => mouseMoveCommand;

        public WindowState WindowState
        {
            get => Get<WindowState>();
            set => Set(value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            WindowState = WindowState.Maximized;
            SystemEvents.PowerModeChanged += OnPowerModeChanged;
            RenderCapability.TierChanged += OnRenderCapabilityTierChanged;
            mouseCursorHandler.StartHideCursorTimer();
            powerModeService.PreventSleepMode();
            Log.Info("Full screen mode started");
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            Log.Info("Full screen mode stopped");
            mouseCursorHandler.StopHideCursorTimer();
            // SystemEvents and RenderCapability are static, so without these unsubscriptions they
            // would keep calling into, and referencing, this view model after the window closes.
            SystemEvents.PowerModeChanged -= OnPowerModeChanged;
            RenderCapability.TierChanged -= OnRenderCapabilityTierChanged;
            mouseCursorHandler.StopHideCursorTimer();
            powerModeService.ResumeDefaultMode();
        }

        protected virtual void OnPowerModeChanged(object sender, PowerModeChangedEventArgs eventArgs)
        {
        }

        protected virtual void OnRenderCapabilityTierChanged(object sender, EventArgs e)
        {
            Log.Info("Render tier changed");
        }

        private void ShowMouseCursor(MouseEventArgs mouseEventArgs)
        {
            if (mouseEventArgs == null)
            {
                return;
            }

            var position = mouseEventArgs.GetPosition(View.Element);
            // Only a real change of position shows the cursor, so move events that report the same
            // point do not undo the hide timer.
            if (lastMousePosition != position)
            {
                mouseCursorHandler.ShowMouseCursor();
            }

            lastMousePosition = position;
        }
    }
}
