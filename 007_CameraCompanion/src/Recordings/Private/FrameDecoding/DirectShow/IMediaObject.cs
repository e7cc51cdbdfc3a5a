/*
 * COM declaration of a DirectX Media Object, the streaming transform used for frame decoding. A
 * caller sets input and output types, then alternates ProcessInput with ProcessOutput, using
 * GetInputStatus to see whether input is accepted and calling ProcessOutput again while a buffer
 * reports InComplete. Every method returns its HRESULT as an int, so callers check results
 * themselves.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CameraCompanion.Recordings.Private.FrameDecoding.DirectShow
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("D8AD0F58-5494-4102-97C5-EC798E59BCF4")]
    internal interface IMediaObject
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetStreamCount(out int inputStreams, out int outputStreams);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInputStreamInfo(int inputStreamIndex, out DmoInputStreamInfoFlags inputStreamInfoFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetOutputStreamInfo(int outputStreamIndex, out DmoOutputStreamInfoFlags outputStreamInfoFlags);

        /// <summary>
        /// Enumerates supported types by index; the callee fills the AmMediaType, and typeIndex
        /// rises from zero until the call fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInputType(int inputStreamIndex, int typeIndex, [Out] AmMediaType inputType);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetOutputType(int outputStreamIndex, int typeIndex, [Out] AmMediaType outputType);

        /// <summary>
        /// With TestOnly the type is only checked, not applied; with Clear the current type is
        /// removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetInputType(int inputStreamIndex, [In] [MarshalAs(UnmanagedType.LPStruct)] AmMediaType inputType, DmoSetTypeFlags setTypeFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetOutputType(int outputStreamIndex, [In] [MarshalAs(UnmanagedType.LPStruct)] AmMediaType outputType, DmoSetTypeFlags setTypeFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInputCurrentType(int inputStreamIndex, [Out] AmMediaType inputType);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetOutputCurrentType(int outputStreamIndex, [Out] AmMediaType outputType);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInputSizeInfo(int inputStreamIndex, out int size, out int maxLookahead, out int alignment);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetOutputSizeInfo(int outputStreamIndex, out int size, out int alignment);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInputMaxLatency(int inputStreamIndex, out long maxLatency);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetInputMaxLatency(int inputStreamIndex, long maxLatency);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Flush();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Discontinuity(int inputStreamIndex);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int AllocateStreamingResources();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int FreeStreamingResources();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInputStatus(int inputStreamIndex, out DmoInputStatusFlags inputStatusFlags);

        /// <summary>
        /// Timestamp and timelength are in 100-nanosecond units and count only when the matching
        /// Time or TimeLength flag is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ProcessInput(int inputStreamIndex, IMediaBuffer inputBuffer, DmoInputDataBufferFlags inputBufferFlags, long timestamp, long timelength);

        /// <summary>
        /// The array is marshalled in and out, with its length taken from outputBufferCount, so
        /// each buffer's status and times come back to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ProcessOutput(DmoProcessOutputFlags outputFlags, int outputBufferCount, [In] [Out] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] DmoOutputDataBuffer[] outputBuffers, out int status);

        /// <summary>
        /// Passing true acquires the object's lock and false releases it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Lock([MarshalAs(UnmanagedType.Bool)] bool acquireLock);
    }
}
