namespace Telvonex.MediaEngine.Services.Rendering
{
    using System;

    /// <summary>
    /// Identifies a render surface: the native child window that one stream draws into.
    /// </summary>
    public class RenderSurfaceId
    {
        public RenderSurfaceId(IntPtr handle)
        {
            this.Handle = handle;
        }

        /// <summary>
        /// Gets the surface window's handle.
        /// </summary>
        public IntPtr Handle { get; }

        public override bool Equals(object obj)
        {
            return obj is RenderSurfaceId other && other.Handle == this.Handle;
        }

        public override int GetHashCode()
        {
            return this.Handle.GetHashCode();
        }

        public override string ToString()
        {
            return "RenderSurface 0x" + this.Handle.ToString("X");
        }
    }
}
