/*
 * Owns one block of native memory, allocated once at construction and never resized. SetLength
 * only moves the count of valid bytes within it, and GetBufferAndLength exposes the raw pointer
 * together with that count.
 */
using System;
using System.Runtime.InteropServices;

namespace CameraCompanion.Recordings.Private.FrameDecoding.DirectShow
{
    /// <summary>
    /// A media buffer of fixed size in unmanaged memory, handed to a DMO as IMediaBuffer.
    /// </summary>
    internal sealed class MediaBuffer : IMediaBuffer, IDisposable
    {
        private const int EInvalidArg = unchecked((int)0x80070057);

        private readonly int maxLength;
        private IntPtr buffer;
        private int length;

        public MediaBuffer(int maxLength)
        {
            this.maxLength = maxLength;
            this.buffer = Marshal.AllocCoTaskMem(maxLength);
        }

        public int SetLength(int length)
        {
            // Accepts 0 through maxLength inclusive. With maxLength 4096, SetLength(4097) returns
            // EInvalidArg and leaves the stored length as it was.
            if (length < 0 || length > this.maxLength)
            {
                return EInvalidArg;
            }

            this.length = length;
            return 0;
        }

        public int GetMaxLength(out int maxLengthParameter)
        {
            maxLengthParameter = this.maxLength;
            return 0;
        }

        public int GetBufferAndLength(out IntPtr buffer, out int length)
        {
            buffer = this.buffer;
            length = this.length;
            return 0;
        }

        public void Dispose()
        {
            // Zeroing the pointer makes a repeated Dispose harmless. Afterwards GetBufferAndLength
            // hands out IntPtr.Zero.
            if (this.buffer != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(this.buffer);
                this.buffer = IntPtr.Zero;
            }
        }
    }
}
