// Stand-in for the maker's video element control library (TelvonexVideoElementLib): the WPF element that plays a camera's video. The stand-in renders nothing and reports the stream as unreachable when opened.
using System;
using System.Threading.Tasks;
using System.Windows;

namespace TelvonexVideoElementLib
{
    public enum H264QualityMode
    {
        Default,
        Low,
        Balanced,
        DecreasedMotionBlur,
        TELVONEX_H264_QUALITY_MODE_OPTIMIZE_NETWORK_AND_IMAGE
    }

    public enum VideoPlayerState
    {
        _None,
        _Cld_Opening,
        _Ld_Opening,
        _Running,
        _Playing,
        _Paused,
        _Stopped
    }

    public enum RenderHardwareStrategy
    {
        Default,
        Software,
        Hardware
    }

    public enum GraphEventCode
    {
        Unknown,
        CameraRemoved
    }

    public enum TelvonexVideoErrorCategory
    {
        _Internal,
        _Network,
        _Video,
        _Caps,
        _Render,
        _License
    }

    public class TelvonexVideoException : Exception
    {
        public TelvonexVideoException(string message, TelvonexVideoErrorCategory category, uint hr)
            : base(message)
        {
            this.Category = category;
            this.HR = hr;
        }

        public TelvonexVideoErrorCategory Category { get; }

        public uint HR { get; }
    }

    public class GraphErrorArgs : EventArgs
    {
        public GraphErrorArgs(int errorCode, GraphEventCode eventCode)
        {
            this.ErrorCode = errorCode;
            this.EventCode = eventCode;
        }

        public int ErrorCode { get; }

        public GraphEventCode EventCode { get; }
    }

    public class GraphStateChangedEventArgs : EventArgs
    {
        public GraphStateChangedEventArgs(VideoPlayerState state)
        {
            this.State = state;
        }

        public VideoPlayerState State { get; }
    }

    public class BufferingChangedEventArgs : EventArgs
    {
        public BufferingChangedEventArgs(bool isBuffering)
        {
            this.IsBuffering = isBuffering;
        }

        public bool IsBuffering { get; }
    }

    public class TelvonexVideoElement : FrameworkElement
    {
        // The network error category and HRESULT the element reports when a stream cannot be reached.
        private const uint ConnectionFailed = 0x80040241u;

        private VideoPlayerState state = VideoPlayerState._None;

        public event EventHandler<BufferingChangedEventArgs> BufferingChanged;

        public event EventHandler<GraphErrorArgs> GraphError;

        public event EventHandler MediaEnded;

        public event EventHandler<GraphStateChangedEventArgs> StateChanged;

        public uint AdapterId { get; set; }

        public int DewarpOutputHeight { get; set; }

        public bool ForceSoftwareRendering { get; set; }

        public bool RenderAudio { get; set; }

        public bool HasAudio { get; private set; }

        public bool IsMuted { get; set; }

        public int Volume { get; set; }

        public double NaturalWidth { get; private set; }

        public double NaturalHeight { get; private set; }

        public TimeSpan Position { get; set; }

        public double SpeedRatio { get; set; } = 1.0;

        public bool UseDewarpingTransform { get; set; }

        public bool UseHardwareDecoding { get; set; }

        public H264QualityMode TelvonexH264QualityMode { get; set; }

        public RenderHardwareStrategy SelectedRenderHardwareStrategy { get; private set; }

        public void SelectRenderHardwareStrategy(RenderHardwareStrategy strategy)
        {
            this.SelectedRenderHardwareStrategy = strategy;
        }

        public IntPtr GetDewarpingTransform()
        {
            return IntPtr.Zero;
        }

        /// <summary>Opens a stream; the stand-in reaches no stream, so EndOpen throws the connection error.</summary>
        public IAsyncResult BeginOpen(string url, AsyncCallback callback, object asyncState)
        {
            this.SetState(VideoPlayerState._Cld_Opening);
            var task = Task.Factory.StartNew(_ => throw new TelvonexVideoException($"Could not open {url}.", TelvonexVideoErrorCategory._Network, ConnectionFailed), asyncState);
            task.ContinueWith(t => callback?.Invoke(t));
            return task;
        }

        public void EndOpen(IAsyncResult asyncResult)
        {
            var task = (Task)asyncResult;
            try
            {
                task.GetAwaiter().GetResult();
            }
            finally
            {
                this.SetState(VideoPlayerState._None);
            }
        }

        public void Play()
        {
            this.SetState(VideoPlayerState._Playing);
        }

        public void Pause()
        {
            this.SetState(VideoPlayerState._Paused);
        }

        public void PosterFramePause()
        {
            this.SetState(VideoPlayerState._Paused);
        }

        public void Stop()
        {
            this.SetState(VideoPlayerState._Stopped);
        }

        public void Close()
        {
            this.SetState(VideoPlayerState._None);
        }

        private void SetState(VideoPlayerState newState)
        {
            if (this.state != newState)
            {
                this.state = newState;
                this.StateChanged?.Invoke(this, new GraphStateChangedEventArgs(newState));
            }
        }
    }
}
