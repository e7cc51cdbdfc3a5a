// Stand-in for the native DirectShow renderer that 003's bridge calls (the graph manager, its
// communication, dewarp and redaction proxies, the render windows and the Direct3D adapter query).
// It keeps each object's state in memory so that the bridge's calls have effect: a graph holds its
// source, play state, position, rate, volume, fill mode, digital zoom and last error, and posts its
// state changes as graph events; the proxies hold the dewarp and redaction settings; windows hold
// their rectangle and visibility. It decodes and draws nothing: no frame, no adapter, no statistics.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

public static unsafe class NativeModule
{
    /// <summary>WAIT_TIMEOUT, returned by WaitForEvents when neither handle was signalled.</summary>
    private const uint WaitTimeout = 0x102;
    private const int WaitTimeoutMs = 200;

    // Graph event codes and filter states as DirectShow defines them.
    private const int EcStateChange = 0x32;
    private const int StateStopped = 0;
    private const int StatePaused = 1;
    private const int StateRunning = 2;

    private static readonly ConcurrentDictionary<IntPtr, object> Objects = new ConcurrentDictionary<IntPtr, object>();
    private static int nextLogId;

    // ---- Memory, GDI, OLE and user32 functions the bridge calls ----

    public static void* @new(ulong size)
    {
        // The memory comes zeroed here, while C++ operator new leaves it uninitialized.
        return NativeMemory.AllocZeroed((nuint)size);
    }

    public static void delete(void* pointer, ulong size)
    {
        NativeMemory.Free(pointer);
    }

    public static int DeleteObject(void* gdiObject)
    {
        // Nothing is released: any non-null pointer gives 1, while GDI's DeleteObject frees the
        // object and gives 0 for a handle that is not a valid GDI object.
        return gdiObject == null ? 0 : 1;
    }

    public static void SysFreeString(ushort* bstr)
    {
        Marshal.FreeBSTR((IntPtr)bstr);
    }

    public static void __ExceptionPtrCopy(void* destination, void* source)
    {
        // The 16 bytes are copied as they are, while the MSVC runtime copies an exception_ptr by
        // taking another reference to the exception it holds.
        Buffer.MemoryCopy(source, destination, 16, 16);
    }

    public static void __ExceptionPtrDestroy(void* pointer)
    {
        // This only zeroes the 16 bytes, while the MSVC runtime drops the reference and frees the
        // exception when it held the last one.
        NativeMemory.Clear(pointer, 16);
    }

    public static int IsWindowVisible(HWND__* hWnd)
    {
        // Only the window's own flag counts here, while user32's IsWindowVisible also gives 0 when
        // any parent window is hidden.
        return Objects.TryGetValue((IntPtr)hWnd, out var window) && ((Window)window).Visible ? 1 : 0;
    }

    public static int GetClientRect(HWND__* hWnd, int* rect)
    {
        if (!Objects.TryGetValue((IntPtr)hWnd, out var value))
        {
            return 0;
        }

        var window = (Window)value;
        rect[0] = 0;
        rect[1] = 0;
        rect[2] = window.Width;
        rect[3] = window.Height;
        return 1;
    }

    // ---- Graph manager ----

    public static DirectShowGraphManager* DirectShowGraphManager_Construct(DirectShowGraphManager* graphManager, void* eventCallback)
    {
        var graph = new Graph { EventCallback = (IntPtr)eventCallback, LogId = Interlocked.Increment(ref nextLogId) };
        graph.Communication = Register(new object());
        graph.Dewarp = Register(new DewarpControl());
        graph.Redaction = Register(new RedactionControl());
        Objects[(IntPtr)graphManager] = graph;
        return graphManager;
    }

    public static void DirectShowGraphManager_Destroy(DirectShowGraphManager* graphManager)
    {
        if (Objects.TryRemove((IntPtr)graphManager, out var value))
        {
            var graph = (Graph)value;
            Unregister(graph.Communication);
            Unregister(graph.Dewarp);
            Unregister(graph.Redaction);
            graph.EventAvailable.Dispose();
        }
    }

    public static bool DirectShowGraphManager_Open(
        DirectShowGraphManager* graphManager,
        char* source,
        HWND__* renderSurface,
        int videoTransformUsage,
        int tiltOrientation,
        double* lensProfile,
        int lensProfileLength,
        bool renderAudio)
    {
        var graph = GetGraph(graphManager);
        var sourceText = source == null ? string.Empty : new string(source);
        if (sourceText.Length == 0 || !Objects.ContainsKey((IntPtr)renderSurface))
        {
            return graph.Fail(sourceText.Length == 0 ? "No source given" : "Render surface window does not exist", unchecked((int)0x80070057));
        }

        graph.Source = sourceText;
        graph.RenderSurface = (IntPtr)renderSurface;
        graph.VideoTransformUsage = videoTransformUsage;
        graph.HasAudio = renderAudio;
        var dewarp = Get<DewarpControl>((void*)graph.Dewarp);
        dewarp.TiltOrientation = tiltOrientation;
        dewarp.LensProfile = new double[lensProfileLength];
        for (var i = 0; i < lensProfileLength; i++)
        {
            dewarp.LensProfile[i] = lensProfile[i];
        }

        ((Window)Objects[graph.RenderSurface]).HasStream = true;
        return true;
    }

    public static char* DirectShowGraphManager_GetLastError(DirectShowGraphManager* graphManager, int* category, int* hresult)
    {
        var graph = GetGraph(graphManager);
        *category = graph.LastErrorCategory;
        *hresult = graph.LastErrorHResult;
        return (char*)Marshal.StringToBSTR(graph.LastError);
    }

    public static HBITMAP__* DirectShowGraphManager_GetCurrentImage(DirectShowGraphManager* graphManager)
    {
        // No frame is ever decoded, so there is no image to hand out.
        GetGraph(graphManager);
        return null;
    }

    public static int DirectShowGraphManager_GetFillMode(DirectShowGraphManager* graphManager) => GetGraph(graphManager).FillMode;

    public static void DirectShowGraphManager_SetFillMode(DirectShowGraphManager* graphManager, int fillMode) => GetGraph(graphManager).FillMode = fillMode;

    public static int DirectShowGraphManager_GetState(DirectShowGraphManager* graphManager) => GetGraph(graphManager).State;

    public static int DirectShowGraphManager_GetVolume(DirectShowGraphManager* graphManager) => GetGraph(graphManager).Volume;

    public static bool DirectShowGraphManager_SetVolume(DirectShowGraphManager* graphManager, int volume)
    {
        var graph = GetGraph(graphManager);
        if (!graph.HasAudio)
        {
            return graph.Fail("The graph renders no audio", unchecked((int)0x80004001));
        }

        graph.Volume = volume;
        return true;
    }

    public static bool DirectShowGraphManager_HasAudio(DirectShowGraphManager* graphManager) => GetGraph(graphManager).HasAudio;

    public static bool DirectShowGraphManager_Run(DirectShowGraphManager* graphManager) => GetGraph(graphManager).ChangeState(StateRunning);

    public static bool DirectShowGraphManager_Pause(DirectShowGraphManager* graphManager) => GetGraph(graphManager).ChangeState(StatePaused);

    public static bool DirectShowGraphManager_Stop(DirectShowGraphManager* graphManager) => GetGraph(graphManager).ChangeState(StateStopped);

    public static bool DirectShowGraphManager_Step(DirectShowGraphManager* graphManager, uint frames)
    {
        var graph = GetGraph(graphManager);
        if (graph.State != StatePaused)
        {
            return graph.Fail("Stepping needs a paused graph", unchecked((int)0x80040224));
        }

        // One frame at 25 frames per second is 400,000 ticks of 100 ns.
        graph.Position += frames * 400000L;
        return true;
    }

    public static void DirectShowGraphManager_PumpPendingEvents(DirectShowGraphManager* graphManager)
    {
        var graph = GetGraph(graphManager);
        var callback = (delegate* unmanaged<int, int, int, void>)graph.EventCallback;
        while (graph.Events.TryDequeue(out var graphEvent))
        {
            callback(graphEvent.Code, graphEvent.Param1, graphEvent.Param2);
        }
    }

    public static void DirectShowGraphManager_RepaintVideo(DirectShowGraphManager* graphManager) => GetGraph(graphManager);

    public static void DirectShowGraphManager_SetZoom(DirectShowGraphManager* graphManager, int x, int y, double level, bool zoomTowardsMouseCursor)
    {
        var graph = GetGraph(graphManager);
        if (zoomTowardsMouseCursor && level > 0)
        {
            // The point under the cursor stays where it is on the surface.
            var ratio = graph.ZoomLevel / level;
            graph.CenterX = x + ((graph.CenterX - x) * ratio);
            graph.CenterY = y + ((graph.CenterY - y) * ratio);
        }

        graph.ZoomLevel = level;
    }

    public static double DirectShowGraphManager_GetZoomLevel(DirectShowGraphManager* graphManager) => GetGraph(graphManager).ZoomLevel;

    public static void DirectShowGraphManager_SetCenterPoint(DirectShowGraphManager* graphManager, double x, double y)
    {
        var graph = GetGraph(graphManager);
        graph.CenterX = x;
        graph.CenterY = y;
    }

    public static void DirectShowGraphManager_GetCenterPoint(DirectShowGraphManager* graphManager, double* x, double* y)
    {
        var graph = GetGraph(graphManager);
        *x = graph.CenterX;
        *y = graph.CenterY;
    }

    /// <summary>
    /// The rectangle the video is drawn into on its surface, in pixels: the surface's client area
    /// scaled by the zoom level around the center point. Without a surface it is empty.
    /// </summary>
    public static void DirectShowGraphManager_GetDestinationRectangle(DirectShowGraphManager* graphManager, double* rect)
    {
        var graph = GetGraph(graphManager);
        var width = 0.0;
        var height = 0.0;
        if (graph.RenderSurface != IntPtr.Zero && Objects.TryGetValue(graph.RenderSurface, out var window))
        {
            width = ((Window)window).Width;
            height = ((Window)window).Height;
        }

        rect[0] = graph.CenterX - (graph.CenterX * graph.ZoomLevel);
        rect[1] = graph.CenterY - (graph.CenterY * graph.ZoomLevel);
        rect[2] = width * graph.ZoomLevel;
        rect[3] = height * graph.ZoomLevel;
    }

    /// <summary>
    /// The decoded picture's size; nothing is decoded, so it is 0 x 0.
    /// </summary>
    public static void DirectShowGraphManager_GetDecodedVideoSize(DirectShowGraphManager* graphManager, int* width, int* height)
    {
        GetGraph(graphManager);
        *width = 0;
        *height = 0;
    }

    public static bool DirectShowGraphManager_UpdateRenderSurfaceGeometry(DirectShowGraphManager* graphManager)
    {
        var graph = GetGraph(graphManager);
        return Objects.ContainsKey(graph.RenderSurface) || graph.Fail("Render surface window does not exist", unchecked((int)0x80070578));
    }

    public static DewarpPtzControlProxy* DirectShowGraphManager_GetDewarpPtzControlProxy(DirectShowGraphManager* graphManager)
    {
        return (DewarpPtzControlProxy*)GetGraph(graphManager).Dewarp;
    }

    public static RedactionControlProxy* DirectShowGraphManager_GetRedactionControlProxy(DirectShowGraphManager* graphManager)
    {
        return (RedactionControlProxy*)GetGraph(graphManager).Redaction;
    }

    public static DirectShowCommunicationProxy* DirectShowGraphManager_GetCommunicationProxy(DirectShowGraphManager* graphManager)
    {
        return (DirectShowCommunicationProxy*)GetGraph(graphManager).Communication;
    }

    /// <summary>
    /// Waits until the graph has an event or the caller's handle is signalled. Returns the index of
    /// the signalled handle (0 the graph, 1 the caller's), or WAIT_TIMEOUT.
    /// </summary>
    public static uint DirectShowGraphManager_WaitForEvents(DirectShowGraphManager* graphManager, void* handle)
    {
        var graph = GetGraph(graphManager);
        using (var callerHandle = new ForeignWaitHandle((IntPtr)handle))
        {
            var index = WaitHandle.WaitAny(new WaitHandle[] { graph.EventAvailable, callerHandle }, WaitTimeoutMs);
            return index == WaitHandle.WaitTimeout ? WaitTimeout : (uint)index;
        }
    }

    public static long DirectShowGraphManager_GetPosition(DirectShowGraphManager* graphManager) => GetGraph(graphManager).CurrentPosition;

    public static bool DirectShowGraphManager_SetPosition(DirectShowGraphManager* graphManager, long position)
    {
        var graph = GetGraph(graphManager);
        graph.Position = position;
        graph.RunningSince = DateTime.UtcNow;
        return true;
    }

    public static long DirectShowGraphManager_GetCurrentUtcPositionFromRenderer(DirectShowGraphManager* graphManager) => GetGraph(graphManager).CurrentPosition;

    /// <summary>
    /// A live or unread source has no known length.
    /// </summary>
    public static long DirectShowGraphManager_GetDuration(DirectShowGraphManager* graphManager) => GetGraph(graphManager).Duration;

    public static double DirectShowGraphManager_GetPlaybackRate(DirectShowGraphManager* graphManager) => GetGraph(graphManager).Rate;

    public static bool DirectShowGraphManager_SetPlaybackRate(DirectShowGraphManager* graphManager, double rate)
    {
        var graph = GetGraph(graphManager);
        if (rate == 0 || double.IsNaN(rate))
        {
            return graph.Fail("Playback rate not supported", unchecked((int)0x8004025B));
        }

        graph.Position = graph.CurrentPosition;
        graph.RunningSince = DateTime.UtcNow;
        graph.Rate = rate;
        return true;
    }

    /// <summary>
    /// Nothing is decoded, on hardware or otherwise, and no data is buffered.
    /// </summary>
    public static bool DirectShowGraphManager_GetHWDecodingStatus(DirectShowGraphManager* graphManager) => Check(graphManager) != 0;

    public static bool DirectShowGraphManager_IsBuffering(DirectShowGraphManager* graphManager) => Check(graphManager) != 0;

    public static int DirectShowGraphManager_GetLogId(DirectShowGraphManager* graphManager) => GetGraph(graphManager).LogId;

    // ---- Communication proxy: receive statistics; nothing is received, so all are zero ----

    public static double DirectShowCommunicationProxy_GetSendReceiveStatisticsConnection(DirectShowCommunicationProxy* proxy) => Check(proxy);

    public static int DirectShowCommunicationProxy_GetMissingFrames(DirectShowCommunicationProxy* proxy) => (int)Check(proxy);

    public static double DirectShowCommunicationProxy_GetVideoBitrate(DirectShowCommunicationProxy* proxy) => Check(proxy);

    public static double DirectShowCommunicationProxy_GetTargetFrameRate(DirectShowCommunicationProxy* proxy) => Check(proxy);

    public static double DirectShowCommunicationProxy_GetReceivedFrameRate(DirectShowCommunicationProxy* proxy) => Check(proxy);

    public static ushort* DirectShowCommunicationProxy_GetVideoCodecName(DirectShowCommunicationProxy* proxy)
    {
        Check(proxy);
        return (ushort*)Marshal.StringToBSTR(string.Empty);
    }

    public static double DirectShowCommunicationProxy_GetCaptureJitter(DirectShowCommunicationProxy* proxy) => Check(proxy);

    public static double DirectShowCommunicationProxy_GetCaptureJitterPeak(DirectShowCommunicationProxy* proxy) => Check(proxy);

    public static double DirectShowCommunicationProxy_GetTimestampAdjustment(DirectShowCommunicationProxy* proxy) => Check(proxy);

    public static double DirectShowCommunicationProxy_GetTimestampAdjustmentSpan(DirectShowCommunicationProxy* proxy) => Check(proxy);

    public static int DirectShowCommunicationProxy_GetJitterBufferDurationMs(DirectShowCommunicationProxy* proxy) => (int)Check(proxy);

    public static int DirectShowCommunicationProxy_GetRenderMargin(DirectShowCommunicationProxy* proxy) => (int)Check(proxy);

    public static int DirectShowCommunicationProxy_GetRenderMarginMin(DirectShowCommunicationProxy* proxy) => (int)Check(proxy);

    public static int DirectShowCommunicationProxy_GetNumberOfDroppedFrames(DirectShowCommunicationProxy* proxy) => (int)Check(proxy);

    // ---- Dewarp (fisheye video transform) proxy ----

    public static double FisheyeVideoTransformProxy_GetPanDegrees(DewarpPtzControlProxy* proxy) => Get<DewarpControl>(proxy).Pan;

    public static void FisheyeVideoTransformProxy_SetPanDegrees(DewarpPtzControlProxy* proxy, double value) => Get<DewarpControl>(proxy).Pan = value;

    public static double FisheyeVideoTransformProxy_GetTiltDegrees(DewarpPtzControlProxy* proxy) => Get<DewarpControl>(proxy).Tilt;

    public static void FisheyeVideoTransformProxy_SetTiltDegrees(DewarpPtzControlProxy* proxy, double value) => Get<DewarpControl>(proxy).Tilt = value;

    public static double FisheyeVideoTransformProxy_GetEffectLevel(DewarpPtzControlProxy* proxy) => Get<DewarpControl>(proxy).EffectLevel;

    public static void FisheyeVideoTransformProxy_SetEffectLevel(DewarpPtzControlProxy* proxy, double value) => Get<DewarpControl>(proxy).EffectLevel = value;

    public static double FisheyeVideoTransformProxy_GetFieldOfView(DewarpPtzControlProxy* proxy) => Get<DewarpControl>(proxy).FieldOfView;

    public static void FisheyeVideoTransformProxy_SetFieldOfView(DewarpPtzControlProxy* proxy, double value) => Get<DewarpControl>(proxy).FieldOfView = value;

    public static int FisheyeVideoTransformProxy_GetTiltOrientation(DewarpPtzControlProxy* proxy) => Get<DewarpControl>(proxy).TiltOrientation;

    public static void FisheyeVideoTransformProxy_RedrawFrame(DewarpPtzControlProxy* proxy) => Get<DewarpControl>(proxy);

    // ---- Redaction proxy ----

    public static void RedactionControlProxy_ResetController(RedactionControlProxy* proxy)
    {
        var control = Get<RedactionControl>(proxy);
        control.Masks.Clear();
        control.BackgroundMaskEffect = 0;
    }

    public static int RedactionControlProxy_GetBackgroundMaskEffect(RedactionControlProxy* proxy) => Get<RedactionControl>(proxy).BackgroundMaskEffect;

    public static void RedactionControlProxy_SetBackgroundMaskEffect(RedactionControlProxy* proxy, int effect) => Get<RedactionControl>(proxy).BackgroundMaskEffect = effect;

    public static void RedactionControlProxy_SetMaskingEffectOpacity(RedactionControlProxy* proxy, float opacity) => Get<RedactionControl>(proxy).Opacity = opacity;

    public static int RedactionControlProxy_CreateMask(RedactionControlProxy* proxy, int effect)
    {
        var control = Get<RedactionControl>(proxy);
        var id = ++control.LastMaskId;
        control.Mask(id).Effect = effect;
        return id;
    }

    /// <summary>
    /// An unknown id creates the mask, so masks can be restored by id after a reset.
    /// </summary>
    public static void RedactionControlProxy_SetMaskEffect(RedactionControlProxy* proxy, int maskId, int effect) => Get<RedactionControl>(proxy).Mask(maskId).Effect = effect;

    public static void RedactionControlProxy_SetMaskHasEndPoint(RedactionControlProxy* proxy, int maskId, bool hasEndPoint) => Get<RedactionControl>(proxy).Mask(maskId).HasEndPoint = hasEndPoint;

    public static void RedactionControlProxy_SetMaskInterpolation(RedactionControlProxy* proxy, int maskId, bool interpolate) => Get<RedactionControl>(proxy).Mask(maskId).Interpolate = interpolate;

    public static void RedactionControlProxy_DeleteMask(RedactionControlProxy* proxy, int maskId) => Get<RedactionControl>(proxy).Masks.Remove(maskId);

    public static void RedactionControlProxy_AddOrReplaceKeyFrame(RedactionControlProxy* proxy, int maskId, long timeStamp, float x, float y, float width, float height)
    {
        Get<RedactionControl>(proxy).Mask(maskId).KeyFrames[timeStamp] = new[] { x, y, width, height };
    }

    public static void RedactionControlProxy_DeleteKeyFrame(RedactionControlProxy* proxy, int maskId, long timeStamp) => Get<RedactionControl>(proxy).Mask(maskId).KeyFrames.Remove(timeStamp);

    public static void RedactionControlProxy_RedrawFrame(RedactionControlProxy* proxy) => Get<RedactionControl>(proxy);

    // ---- Render surfaces and render windows ----

    public static RenderSurfaceHandler* RenderSurfaceHandler_Construct(RenderSurfaceHandler* handler, HWND__* parent)
    {
        Objects[(IntPtr)handler] = new WindowHandler { Parent = (IntPtr)parent };
        return handler;
    }

    public static void RenderSurfaceHandler_Destroy(RenderSurfaceHandler* handler) => Objects.TryRemove((IntPtr)handler, out _);

    public static HWND__* RenderSurfaceHandler_CreateChildWindow(RenderSurfaceHandler* handler, int x, int y, int width, int height)
    {
        return CreateWindow(Get<WindowHandler>(handler).Parent, x, y, width, height);
    }

    public static void RenderSurfaceHandler_DestroyWindow(HWND__* hWnd) => Unregister((IntPtr)hWnd);

    public static void RenderSurfaceHandler_HideWindow(HWND__* hWnd) => GetWindow(hWnd).Visible = false;

    public static void RenderSurfaceHandler_ShowWindow(HWND__* hWnd) => GetWindow(hWnd).Visible = true;

    public static void RenderSurfaceHandler_SetClientRectangle(HWND__* hWnd, int x, int y, int width, int height) => GetWindow(hWnd).Place(x, y, width, height);

    public static void RenderSurfaceHandler_SetHasStream(HWND__* hWnd, bool value) => GetWindow(hWnd).HasStream = value;

    public static RenderWindowHandler* RenderWindowHandler_Construct(RenderWindowHandler* handler, HWND__* parent)
    {
        Objects[(IntPtr)handler] = new WindowHandler { Parent = (IntPtr)parent };
        return handler;
    }

    public static void RenderWindowHandler_Destroy(RenderWindowHandler* handler) => Objects.TryRemove((IntPtr)handler, out _);

    public static HWND__* RenderWindowHandler_CreateRenderWindow(RenderWindowHandler* handler, int x, int y, int width, int height)
    {
        return CreateWindow(Get<WindowHandler>(handler).Parent, x, y, width, height);
    }

    public static void MediaEngine_Intermediate_Window_Handling_DestroyWindow(HWND__* hWnd) => Unregister((IntPtr)hWnd);

    public static void MediaEngine_Intermediate_Window_Handling_HideWindow(HWND__* hWnd) => GetWindow(hWnd).Visible = false;

    public static void MediaEngine_Intermediate_Window_Handling_ShowWindow(HWND__* hWnd) => GetWindow(hWnd).Visible = true;

    public static void MediaEngine_Intermediate_Window_Handling_SetClientRectangle(HWND__* hWnd, int x, int y, int width, int height) => GetWindow(hWnd).Place(x, y, width, height);

    public static bool MediaEngine_Intermediate_Window_Handling_SetPosition(HWND__* hWnd, HWND__* insertAfter, int x, int y, int cx, int cy, uint flags)
    {
        // insertAfter and every flag but SWP_NOSIZE and SWP_NOMOVE are ignored, while SetWindowPos
        // also changes the z-order and shows or hides the window for SWP_SHOWWINDOW and
        // SWP_HIDEWINDOW.
        if (!Objects.TryGetValue((IntPtr)hWnd, out var window))
        {
            return false;
        }

        // SWP_NOSIZE (1) keeps the size and SWP_NOMOVE (2) keeps the position.
        var target = (Window)window;
        target.Place(
            (flags & 2) != 0 ? target.X : x,
            (flags & 2) != 0 ? target.Y : y,
            (flags & 1) != 0 ? target.Width : cx,
            (flags & 1) != 0 ? target.Height : cy);
        return true;
    }

    // ---- Direct3D adapter information: this host has no Direct3D adapter ----

    public static D3DInformationProvider* D3DInformationProvider_Construct(D3DInformationProvider* provider)
    {
        Objects[(IntPtr)provider] = new object();
        return provider;
    }

    public static void D3DInformationProvider_Destroy(D3DInformationProvider* provider) => Objects.TryRemove((IntPtr)provider, out _);

    public static uint D3DInformationProvider_GetAdapterCount(D3DInformationProvider* provider) => (uint)Check(provider);

    /// <summary>
    /// Fills the PCI device id and description of the adapter at the index; false when there is
    /// none.
    /// </summary>
    public static bool D3DInformationProvider_GetAdapter(D3DInformationProvider* provider, uint index, uint* deviceId, ushort** description)
    {
        Check(provider);
        return false;
    }

    /// <summary>
    /// Without a hardware adapter, Direct3D renders through the software Basic Render Driver.
    /// </summary>
    public static bool D3DInformationProvider_IsUsingBasicRenderDriver(D3DInformationProvider* provider)
    {
        return D3DInformationProvider_GetAdapterCount(provider) == 0;
    }

    // ---- Object table ----

    private static IntPtr Register(object value)
    {
        var address = (IntPtr)NativeMemory.AllocZeroed(1);
        Objects[address] = value;
        return address;
    }

    private static void Unregister(IntPtr address)
    {
        if (Objects.TryRemove(address, out _))
        {
            NativeMemory.Free((void*)address);
        }
    }

    private static HWND__* CreateWindow(IntPtr parent, int x, int y, int width, int height)
    {
        var window = new Window { Parent = parent };
        window.Place(x, y, width, height);
        return (HWND__*)Register(window);
    }

    private static T Get<T>(void* address)
    {
        // Native code would fault on such an address; the stand-in throws instead.
        if (address == null)
        {
            throw new NullReferenceException($"Null native {typeof(T).Name} pointer.");
        }

        if (!Objects.TryGetValue((IntPtr)address, out var value) || !(value is T))
        {
            throw new InvalidOperationException($"No native {typeof(T).Name} at 0x{(long)address:X}.");
        }

        return (T)value;
    }

    private static Graph GetGraph(DirectShowGraphManager* graphManager) => Get<Graph>(graphManager);

    private static Window GetWindow(HWND__* hWnd) => Get<Window>(hWnd);

    private static double Check(void* address)
    {
        Get<object>(address);
        return 0;
    }

    /// <summary>
    /// Lets a managed wait include a handle that the caller owns; it is not closed here.
    /// </summary>
    private sealed class ForeignWaitHandle : WaitHandle
    {
        public ForeignWaitHandle(IntPtr handle)
        {
            this.SafeWaitHandle = new SafeWaitHandle(handle, false);
        }
    }

    private sealed class Graph
    {
        public readonly ConcurrentQueue<(int Code, int Param1, int Param2)> Events = new ConcurrentQueue<(int, int, int)>();
        public readonly AutoResetEvent EventAvailable = new AutoResetEvent(false);
        public IntPtr EventCallback;
        public IntPtr Communication;
        public IntPtr Dewarp;
        public IntPtr Redaction;
        public IntPtr RenderSurface;
        public string Source;
        public int VideoTransformUsage;
        public bool HasAudio;
        public int State = StateStopped;
        public long Position;
        public long Duration;
        public DateTime RunningSince;
        public double Rate = 1.0;
        public int Volume;
        public int FillMode;
        public double ZoomLevel = 1.0;
        public double CenterX;
        public double CenterY;
        public int LogId;
        public string LastError = string.Empty;
        public int LastErrorCategory;
        public int LastErrorHResult;

        /// <summary>
        /// While running, the position moves on with the clock at the playback rate.
        /// </summary>
        public long CurrentPosition => this.State == StateRunning
            ? this.Position + (long)((DateTime.UtcNow - this.RunningSince).Ticks * this.Rate)
            : this.Position;

        public bool ChangeState(int state)
        {
            // Like a DirectShow filter graph, a graph without a source changes state too.
            if (state == this.State)
            {
                return true;
            }

            this.Position = this.CurrentPosition;
            this.RunningSince = DateTime.UtcNow;
            this.State = state;
            this.Post(EcStateChange, state, 0);
            return true;
        }

        public bool Fail(string message, int hresult)
        {
            this.LastError = message;
            this.LastErrorHResult = hresult;
            this.LastErrorCategory = 1;
            return false;
        }

        private void Post(int code, int param1, int param2)
        {
            this.Events.Enqueue((code, param1, param2));
            this.EventAvailable.Set();
        }
    }

    private sealed class DewarpControl
    {
        public double Pan;
        public double Tilt;
        public double EffectLevel;
        public double FieldOfView;
        public int TiltOrientation;
        public double[] LensProfile = new double[0];
    }

    private sealed class RedactionControl
    {
        public readonly Dictionary<int, MaskSettings> Masks = new Dictionary<int, MaskSettings>();
        public int BackgroundMaskEffect;
        public float Opacity = 1;
        public int LastMaskId;

        public MaskSettings Mask(int id)
        {
            if (!this.Masks.TryGetValue(id, out var mask))
            {
                mask = this.Masks[id] = new MaskSettings();
                this.LastMaskId = Math.Max(this.LastMaskId, id);
            }

            return mask;
        }
    }

    private sealed class MaskSettings
    {
        public readonly SortedDictionary<long, float[]> KeyFrames = new SortedDictionary<long, float[]>();
        public int Effect;
        public bool HasEndPoint;
        public bool Interpolate;
    }

    private sealed class WindowHandler
    {
        public IntPtr Parent;
    }

    private sealed class Window
    {
        public IntPtr Parent;
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public bool Visible;
        public bool HasStream;

        public void Place(int x, int y, int width, int height)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
        }
    }
}
