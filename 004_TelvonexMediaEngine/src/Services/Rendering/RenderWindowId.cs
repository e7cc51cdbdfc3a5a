namespace Telvonex.MediaEngine.Services.Rendering
{
    using System;

    /// <summary>
    /// Identifies a render window, the window whose render surfaces a render service creates, by its
    /// handle.
    /// </summary>
    public struct RenderWindowId
    {
        private RenderWindowId(int handle)
        {
            this.Handle = new IntPtr(handle);
        }

        /// <summary>
        /// Gets the render window's handle.
        /// </summary>
        public IntPtr Handle { get; }

        public static explicit operator RenderWindowId(int handle)
        {
            return new RenderWindowId(handle);
        }
    }
}
