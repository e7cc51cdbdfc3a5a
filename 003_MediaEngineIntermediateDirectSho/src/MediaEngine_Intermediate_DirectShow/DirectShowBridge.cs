/*
 * Wraps one native DirectShow graph manager pointer and turns its playback, volume, zoom, seeking,
 * snapshot and statistics calls into managed methods. Most methods pass m_pGraphManager straight
 * to a NativeModule function. The statistics getters ask the graph manager for its communication
 * proxy on each call and then query that proxy. The dewarp and redaction getters wrap sub-objects
 * of the same graph manager in their own bridge classes. Dispose destroys and frees the graph
 * manager once, after which the pointer is null and any later call hands null to native code.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.Redaction;
using Telvonex.MediaEngine.Stitching;
using Telvonex.MediaEngine.Streaming;

namespace MediaEngine_Intermediate_DirectShow
{
    /// <summary>
    /// Plain data holder with public fields and no behaviour; Category and HResult are raw
    /// integers.
    /// </summary>
    public class DirectShowErrorInfo
    {
        public string Message;
        public Exception Exception;
        public int Category;
        public int HResult;
    }

    public partial class DirectShowBridge : System.IDisposable
    {
        /// <summary>
        /// Owned by this object: DestroyGraphManager destroys and frees it, then sets it to null.
        /// </summary>
        unsafe DirectShowGraphManager* m_pGraphManager;

        /// <summary>
        /// Delegates for native graph events; GraphEventCallback forwards each event to the
        /// external one.
        /// </summary>
        GraphEventDelegate m_internalGraphEventCallback;
        GraphEventDelegate m_externalGraphEventCallback;

        /// <summary>
        /// Copies the field to a local and runs the native destroy before releasing the memory,
        /// because delete frees the object that destroy still works on. It then clears the field,
        /// so a second call finds null and does nothing.
        /// </summary>
        unsafe void DestroyGraphManager()
        {
            DirectShowGraphManager* pGraphManager = m_pGraphManager;
            if (pGraphManager != null)
            {
                NativeModule.DirectShowGraphManager_Destroy(pGraphManager);
                NativeModule.delete(pGraphManager, 8ul);
            }

            m_pGraphManager = null;
        }

        /// <summary>
        /// Returns a WPF copy of the current frame, or null when the native side has no image. The
        /// native bitmap is loaded into a GDI+ Bitmap, turned back into a fresh GDI handle, and
        /// that handle is copied into a BitmapSource. The finally block deletes both GDI handles
        /// whether or not the conversion throws.
        /// </summary>
        public unsafe System.Windows.Media.Imaging.BitmapSource GetCurrentImage()
        {
            HBITMAP__* pBitmap;
            pBitmap = NativeModule.DirectShowGraphManager_GetCurrentImage(m_pGraphManager);
            if (pBitmap == null)
            {
                return null;
            }
            IntPtr hBitmap;
            BitmapSizeOptions sizeOptions;
            System.Windows.Int32Rect sourceRect;
            // Starts at zero so the finally block skips the second DeleteObject if FromHbitmap or
            // GetHbitmap throws before a handle exists.
            hBitmap = IntPtr.Zero;
            try
            {
                using (System.Drawing.Bitmap gdiBitmap = System.Drawing.Image.FromHbitmap((System.IntPtr)pBitmap))
                {
                    hBitmap = gdiBitmap.GetHbitmap();
                }
                // Int32Rect.Empty takes the whole bitmap and FromEmptyOptions keeps its original
                // size, so the BitmapSource has the frame's full pixels and dimensions.
                sourceRect = System.Windows.Int32Rect.Empty;
                sizeOptions = System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions();

                System.Windows.Media.Imaging.BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, sourceRect, sizeOptions);
                return bitmapSource;
            }
            finally
            {
                // DeleteObject removes it from system
                NativeModule.DeleteObject(pBitmap);
                // CreateBitmapSourceFromHBitmap has already copied the pixels, so deleting this
                // handle leaves the returned image intact.
                if (hBitmap != IntPtr.Zero)
                {
                    NativeModule.DeleteObject(hBitmap.ToPointer());
                }
            }
        }

        /// <summary>
        /// The native int is cast to FillMode by numeric value, and SetFillMode casts it back the
        /// same way, so both sides must agree on the enum values.
        /// </summary>
        public unsafe Telvonex.MediaEngine.Streaming.Data.FillMode GetFillMode()
        {
            return (Telvonex.MediaEngine.Streaming.Data.FillMode)NativeModule.DirectShowGraphManager_GetFillMode(m_pGraphManager);
        }

        public unsafe int GetState()
        {
            return NativeModule.DirectShowGraphManager_GetState(m_pGraphManager);
        }
        public unsafe int GetVolume()
        {
            return NativeModule.DirectShowGraphManager_GetVolume(m_pGraphManager);
        }
        /// <summary>
        /// Bool results here and in the methods below are marshaled as a single byte
        /// (UnmanagedType.U1) and hold whatever the native call reports.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool HasAudio()
        {
            return NativeModule.DirectShowGraphManager_HasAudio(m_pGraphManager);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Pause()
        {
            return NativeModule.DirectShowGraphManager_Pause(m_pGraphManager);
        }

        public unsafe void PumpPendingEvents()
        {
            NativeModule.DirectShowGraphManager_PumpPendingEvents(m_pGraphManager);
        }

        public unsafe void RepaintVideo()
        {
            NativeModule.DirectShowGraphManager_RepaintVideo(m_pGraphManager);
        }

        public unsafe void SetFillMode(Telvonex.MediaEngine.Streaming.Data.FillMode value)
        {
            NativeModule.DirectShowGraphManager_SetFillMode(m_pGraphManager, (int)value);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetVolume(int volume)
        {
            return NativeModule.DirectShowGraphManager_SetVolume(m_pGraphManager, volume);
        }

        /// <summary>
        /// x, y, level and zoomTowardsMouseCursor are passed on unchanged; the native side decides
        /// how they move the zoom centre.
        /// </summary>
        public unsafe void SetZoom(int x, int y, double level, [MarshalAs(UnmanagedType.U1)] bool zoomTowardsMouseCursor)
        {
            NativeModule.DirectShowGraphManager_SetZoom(m_pGraphManager, x, y, level, zoomTowardsMouseCursor);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Run()
        {
            return NativeModule.DirectShowGraphManager_Run(m_pGraphManager);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Step(uint frames)
        {
            return NativeModule.DirectShowGraphManager_Step(m_pGraphManager, frames);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Stop()
        {
            return NativeModule.DirectShowGraphManager_Stop(m_pGraphManager);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool UpdateRenderSurfaceGeometry()
        {
            return NativeModule.DirectShowGraphManager_UpdateRenderSurfaceGeometry(m_pGraphManager);
        }

        /// <summary>
        /// Each call builds a new bridge around the pointer the graph manager returns; that bridge
        /// never frees it.
        /// </summary>
        public unsafe DewarpPtzControlProxyBridge GetVideoTransformProxyBridge()
        {
            return new DewarpPtzControlProxyBridge(
                NativeModule.DirectShowGraphManager_GetDewarpPtzControlProxy(m_pGraphManager));
        }

        public unsafe RedactionControlProxyBridge GetRedactionControlProxyBridge()
        {
            return new RedactionControlProxyBridge(
                NativeModule.DirectShowGraphManager_GetRedactionControlProxy(m_pGraphManager));
        }

        /// <summary>
        /// Passes the raw handle value to the native wait and returns its result unchanged.
        /// </summary>
        public unsafe uint WaitForEvents(System.IntPtr handle)
        {
            return NativeModule.DirectShowGraphManager_WaitForEvents(m_pGraphManager, handle.ToPointer());
        }
        public unsafe long GetPosition()
        {
            return NativeModule.DirectShowGraphManager_GetPosition(m_pGraphManager);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetPosition(long position)
        {
            return NativeModule.DirectShowGraphManager_SetPosition(m_pGraphManager, position);
        }
        public unsafe long GetCurrentUtcPositionFromRenderer()
        {
            return NativeModule.DirectShowGraphManager_GetCurrentUtcPositionFromRenderer(m_pGraphManager);
        }
        /// <summary>
        /// The native duration is read as 100-nanosecond ticks; for example, 50,000,000 becomes a
        /// 5-second TimeSpan.
        /// </summary>
        public unsafe TimeSpan GetDuration()
        {
            return TimeSpan.FromTicks(
                NativeModule.DirectShowGraphManager_GetDuration(m_pGraphManager)
                );
        }
        public unsafe double GetPlaybackRate()
        {
            return NativeModule.DirectShowGraphManager_GetPlaybackRate(m_pGraphManager);
        }
        /// <summary>
        /// Maps the native bool to an int: true gives 1 and false gives 0.
        /// </summary>
        public unsafe int SetPlaybackRate(double rate)
        {
            return NativeModule.DirectShowGraphManager_SetPlaybackRate(m_pGraphManager, rate) == true ? 1 : 0;
        }
        /// <summary>
        /// Returns GetSendReceiveStatisticsConnection as the render frame rate. Like the other
        /// statistics getters below, it fetches the communication proxy again on every call.
        /// </summary>
        public unsafe double GetRenderFrameRate()
        {
            return (
                NativeModule.DirectShowCommunicationProxy_GetSendReceiveStatisticsConnection(
                NativeModule.DirectShowGraphManager_GetCommunicationProxy(m_pGraphManager)
                ));
        }
        public unsafe int GetMissingFrames()
        {
            return (
                NativeModule.DirectShowCommunicationProxy_GetMissingFrames(
                    NativeModule.DirectShowGraphManager_GetCommunicationProxy(m_pGraphManager)
                ));
        }
        public unsafe double GetVideoBitrate()
        {
            return (
                NativeModule.DirectShowCommunicationProxy_GetVideoBitrate(
                NativeModule.DirectShowGraphManager_GetCommunicationProxy(m_pGraphManager)
                    ));
        }
        public unsafe double GetTargetFrameRate()
        {
            return (
                NativeModule.DirectShowCommunicationProxy_GetTargetFrameRate(
                NativeModule.DirectShowGraphManager_GetCommunicationProxy(m_pGraphManager)
                ));
        }
        public unsafe double GetReceivedFrameRate()
        {
            return (
                NativeModule.DirectShowCommunicationProxy_GetReceivedFrameRate(
                NativeModule.DirectShowGraphManager_GetCommunicationProxy(m_pGraphManager)
                ));
        }
        /// <summary>
        /// Copies the null-terminated UTF-16 string into a managed string before SysFreeString
        /// releases the native buffer; swapping the two steps would read freed memory.
        /// </summary>
        public unsafe string GetVideoCodecName()
        {
            ushort* namePtr = NativeModule.DirectShowCommunicationProxy_GetVideoCodecName(
                NativeModule.DirectShowGraphManager_GetCommunicationProxy(m_pGraphManager)
            );
            string name = new string((char*)namePtr);
            NativeModule.SysFreeString(namePtr);

            return name;
        }
        public unsafe double GetCaptureJitter()
        {
            return (
                NativeModule.DirectShowCommunicationProxy_GetCaptureJitter(
                    NativeModule.DirectShowGraphManager_GetCommunicationProxy(m_pGraphManager)
                ));
        }
        public unsafe double GetCaptureJitterPeak()
        {
            return (
                NativeModule.DirectShowCommunicationProxy_GetCaptureJitterPeak(
                    NativeModule.DirectShowGraphManager_GetCommunicationProxy(m_pGraphManager)
                ));
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetHWDecodingStatus()
        {
            return (
                NativeModule.DirectShowGraphManager_GetHWDecodingStatus(m_pGraphManager)
            );
        }
        public unsafe double GetTimestampAdjustment()
        {
            return (
                NativeModule.DirectShowCommunicationProxy_GetTimestampAdjustment(
                    NativeModule.DirectShowGraphManager_GetCommunicationProxy(m_pGraphManager)
                ));
        }
        public unsafe double GetTimestampAdjustmentSpan()
        {
            return (
                NativeModule.DirectShowCommunicationProxy_GetTimestampAdjustmentSpan(
                    NativeModule.DirectShowGraphManager_GetCommunicationProxy(m_pGraphManager)
                ));
        }
        public unsafe int GetJitterBufferDuration()
        {
            return (
                NativeModule.DirectShowCommunicationProxy_GetJitterBufferDurationMs(
                    NativeModule.DirectShowGraphManager_GetCommunicationProxy(m_pGraphManager)
                ));
        }
        public unsafe double GetZoomLevel()
        {
            return NativeModule.DirectShowGraphManager_GetZoomLevel(m_pGraphManager);
        }
        public unsafe int GetRenderMargin()
        {
            return (
                NativeModule.DirectShowCommunicationProxy_GetRenderMargin(
                    NativeModule.DirectShowGraphManager_GetCommunicationProxy(m_pGraphManager)
                ));
        }
        public unsafe int GetRenderMarginMin()
        {
            return (
                NativeModule.DirectShowCommunicationProxy_GetRenderMarginMin(
                    NativeModule.DirectShowGraphManager_GetCommunicationProxy(m_pGraphManager)
                ));
        }
        public unsafe int GetDroppedFrames()
        {
            return (
                NativeModule.DirectShowCommunicationProxy_GetNumberOfDroppedFrames(
                    NativeModule.DirectShowGraphManager_GetCommunicationProxy(m_pGraphManager)
                ));
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsBuffering()
        {
            return NativeModule.DirectShowGraphManager_IsBuffering(m_pGraphManager);
        }

        public unsafe int GetLogId()
        {
            return NativeModule.DirectShowGraphManager_GetLogId(m_pGraphManager);
        }

        /// <summary>
        /// Forwards every native graph event to m_externalGraphEventCallback unchanged. The
        /// delegate is invoked without a null check, so it must be set before events arrive.
        /// </summary>
        void GraphEventCallback(int evCode, int param1, int param2)
        {
            m_externalGraphEventCallback(evCode, param1, param2);
        }

        /// <summary>
        /// Picks one usage in fixed priority: dewarp, then stitching, then redaction. A
        /// configuration with both a dewarp mode and a redaction mode therefore yields Dewarp, and
        /// only one with none of the three yields NoTransform.
        /// </summary>
        VideoTransformUsage GetVideoTransformUsage(
            VideoTransformConfiguration videoTransformConfiguration)
        {
            if (videoTransformConfiguration.DewarpConfiguration != DewarpConfiguration.NoDewarp)
            {
                return VideoTransformUsage.Dewarp;
            }
            else if (videoTransformConfiguration.StitcherConfiguration != StitcherConfiguration.NoStitching)
            {
                return VideoTransformUsage.Stitching;
            }
            else if (videoTransformConfiguration.RedactionConfiguration != RedactionConfiguration.NoRedaction)
            {
                return VideoTransformUsage.Redaction;
            }
            else
            {
                return VideoTransformUsage.NoTransform;
            }
        }

        /// <summary>
        /// Releases the graph manager only when disposing is true; with false nothing happens.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DestroyGraphManager();
            }
        }

        /// <summary>
        /// Dispose(true) releases the native graph manager, and SuppressFinalize skips finalization
        /// of this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
