using System;
using System.Runtime.InteropServices;
using System.Windows;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;

namespace MediaEngine_Intermediate_DirectShow
{
    /// <summary>
    /// Creating and opening the native graph, its last error, and the geometry and digital zoom
    /// of the picture on its render surface (in surface pixels).
    /// </summary>
    public partial class DirectShowBridge
    {
        /// <summary>
        /// Creates the native graph manager. Native events reach graphEventCallback through
        /// GraphEventCallback; the delegate handed to native code is kept in a field so that it
        /// lives as long as the bridge.
        /// </summary>
        public unsafe DirectShowBridge(GraphEventDelegate graphEventCallback)
        {
            m_externalGraphEventCallback = graphEventCallback;
            m_internalGraphEventCallback = new GraphEventDelegate(GraphEventCallback);

            // Allocated with the 8 bytes that DestroyGraphManager frees.
            DirectShowGraphManager* tempPointer = (DirectShowGraphManager*)NativeModule.@new(8ul);
            bool requiresCleanUp = true;
            try
            {
                void* callback = Marshal.GetFunctionPointerForDelegate(m_internalGraphEventCallback).ToPointer();
                m_pGraphManager = tempPointer != null ? NativeModule.DirectShowGraphManager_Construct(tempPointer, callback) : null;
                requiresCleanUp = false;
            }
            finally
            {
                if (requiresCleanUp)
                {
                    NativeModule.delete(tempPointer, 8ul);
                }
            }
        }

        /// <summary>
        /// Builds the graph for the configured source, drawing into the render surface window, and
        /// applies the configured start state. False when the graph could not be built or the start
        /// state not applied; GetLastError tells why.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Open(StreamConfiguration streamConfiguration, IntPtr renderSurfaceHandle)
        {
            VideoTransformUsage usage = GetVideoTransformUsage(streamConfiguration.VideoTransformConfiguration);
            DewarpConfiguration dewarp = streamConfiguration.VideoTransformConfiguration.DewarpConfiguration;
            int tiltOrientation = usage == VideoTransformUsage.Dewarp ? Converters.ToInternalTiltOrientation(dewarp.TiltOrientation) : 0;
            double* lensProfile = stackalloc double[3] { dewarp.LensProfile.X, dewarp.LensProfile.Y, dewarp.LensProfile.Z };

            bool opened;
            fixed (char* source = streamConfiguration.SourceFilterConfiguration.Source)
            {
                opened = NativeModule.DirectShowGraphManager_Open(
                    m_pGraphManager,
                    source,
                    (HWND__*)renderSurfaceHandle.ToPointer(),
                    (int)usage,
                    tiltOrientation,
                    lensProfile,
                    usage == VideoTransformUsage.Dewarp ? 3 : 0,
                    streamConfiguration.RenderAudio);
            }

            if (!opened)
            {
                return false;
            }

            RendererConfiguration renderer = streamConfiguration.RendererConfiguration;
            SetFillMode(renderer.InitialFillMode);
            SetDigitalZoomState(renderer.InitialPtzState);

            // Streams of the UTC based recording API are positioned in absolute UTC ticks.
            long initialPosition = streamConfiguration.InitialUtcPosition?.Ticks ?? streamConfiguration.InitialPosition.Ticks;
            return SetPosition(initialPosition) && SetPlaybackRate(streamConfiguration.InitialPlaybackRate) == 1;
        }

        /// <summary>
        /// The error of the last native call that failed. The native message is copied before
        /// SysFreeString, like in GetVideoCodecName.
        /// </summary>
        public unsafe DirectShowErrorInfo GetLastError()
        {
            int category;
            int hresult;
            char* message = NativeModule.DirectShowGraphManager_GetLastError(m_pGraphManager, &category, &hresult);
            DirectShowErrorInfo errorInfo = new DirectShowErrorInfo
            {
                Message = new string(message),
                Category = category,
                HResult = hresult,
                Exception = Marshal.GetExceptionForHR(hresult)
            };
            NativeModule.SysFreeString((ushort*)message);
            return errorInfo;
        }

        public unsafe Rect GetDestinationRectangle()
        {
            double* rect = stackalloc double[4];
            NativeModule.DirectShowGraphManager_GetDestinationRectangle(m_pGraphManager, rect);
            return new Rect(rect[0], rect[1], rect[2], rect[3]);
        }

        /// <summary>
        /// The whole decoded picture.
        /// </summary>
        public Rect GetSourceRectangle()
        {
            return new Rect(GetDecodedVideoSize());
        }

        public unsafe Size GetDecodedVideoSize()
        {
            int width;
            int height;
            NativeModule.DirectShowGraphManager_GetDecodedVideoSize(m_pGraphManager, &width, &height);
            return new Size(width, height);
        }

        public Size GetRenderedVideoSize()
        {
            return GetDestinationRectangle().Size;
        }

        /// <summary>
        /// Maps a surface pixel to its place in the picture, from (0,0) top left to (1,1) bottom
        /// right. With nothing drawn it is (0,0).
        /// </summary>
        public Point GetImageCoords(Point surfacePoint)
        {
            Rect destination = GetDestinationRectangle();
            if (destination.Width <= 0 || destination.Height <= 0)
            {
                return new Point(0, 0);
            }

            return new Point((surfacePoint.X - destination.X) / destination.Width, (surfacePoint.Y - destination.Y) / destination.Height);
        }

        public unsafe void SetCenterPoint(double x, double y)
        {
            NativeModule.DirectShowGraphManager_SetCenterPoint(m_pGraphManager, x, y);
        }

        public unsafe DigitalPtzState GetDigitalZoomState()
        {
            double x;
            double y;
            NativeModule.DirectShowGraphManager_GetCenterPoint(m_pGraphManager, &x, &y);
            return new DigitalPtzState(new Point(x, y), GetZoomLevel());
        }

        public void SetDigitalZoomState(DigitalPtzState state)
        {
            SetCenterPoint(state.CenterOffset.X, state.CenterOffset.Y);
            SetZoom(0, 0, state.ZoomLevel, false);
        }
    }
}
