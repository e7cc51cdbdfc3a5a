/*
 * COM buffer passed to and from the media object; PreserveSig makes each method return its HRESULT
 * as an int instead of throwing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace CameraCompanion.Recordings.Private.FrameDecoding.DirectShow
{
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("59EFF8B9-938C-4A26-82F2-95CB84CDC837")]
    [ComImport]
    [SuppressUnmanagedCodeSecurity]
    internal interface IMediaBuffer
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetLength(int length);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetMaxLength(out int maxLengthParameter);

        /// <summary>
        /// Gives a raw pointer to the data and its valid length, which stays within GetMaxLength.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetBufferAndLength(out IntPtr buffer, out int length);
    }
}
