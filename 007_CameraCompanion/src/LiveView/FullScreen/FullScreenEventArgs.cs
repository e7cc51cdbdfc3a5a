/*
 * Carries a single FullScreenEvent value through a standard .NET event; the value is set once at
 * construction.
 */
namespace CameraCompanion.LiveView.FullScreen
{
    using System;

    internal class FullScreenEventArgs : EventArgs
    {
        public FullScreenEventArgs(FullScreenEvent fullScreenEvent)
        {
            this.FullScreenEvent = fullScreenEvent;
        }

        public FullScreenEvent FullScreenEvent { get; }
    }
}
