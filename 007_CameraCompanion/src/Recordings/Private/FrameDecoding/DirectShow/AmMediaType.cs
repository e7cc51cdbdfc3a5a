/*
 * Mirrors a native media type description so it can be marshalled sequentially to and from native
 * code. It also owns the two native resources it points to.
 */
using System;
using System.Runtime.InteropServices;

namespace CameraCompanion.Recordings.Private.FrameDecoding.DirectShow
{
    /// <summary>
    /// The DirectShow AM_MEDIA_TYPE structure, field for field. Disposing frees the format block
    /// and releases the unknown pointer it holds.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal sealed class AmMediaType : IDisposable
    {
        public Guid majorType;

        public Guid subType;

        [MarshalAs(UnmanagedType.Bool)]
        public bool fixedSizeSamples;

        [MarshalAs(UnmanagedType.Bool)]
        public bool temporalCompression;

        public int sampleSize;

        public Guid formatType;

        /// <summary>
        /// Dispose releases this with Marshal.Release, so it must hold a reference that this object
        /// owns.
        /// </summary>
        public IntPtr unknownPointer;

        public int formatSize;

        public IntPtr formatPointer;

        public void Dispose()
        {
            // Each pointer is reset after it is freed, so a second Dispose call does nothing
            // instead of freeing or releasing twice.
            if (this.formatPointer != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(this.formatPointer);
                this.formatPointer = IntPtr.Zero;
                this.formatSize = 0;
            }

            if (this.unknownPointer != IntPtr.Zero)
            {
                Marshal.Release(this.unknownPointer);
                this.unknownPointer = IntPtr.Zero;
            }
        }
    }
}
