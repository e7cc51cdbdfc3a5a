// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming): filter threads that pump a source through a chain of filters.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.MediaStreaming
{
    /// <summary>What every filter of a chain can be asked: to start and to stop.</summary>
    public interface IBaseFilter
    {
        void Start();

        void Stop();
    }

    /// <summary>A filter that takes items and hands them on to its output.</summary>
    public interface IWriteFilter<in T> : IBaseFilter
    {
        void Write(T item);

        FilterInfo GetFilterInfo();
    }

    /// <summary>Where a chain's data comes from; the thread ends or aborts it.</summary>
    public interface IStreamSource
    {
        void EndStreaming();

        void AbortStreaming();
    }

    /// <summary>Reads items from upstream; null means the stream has ended.</summary>
    public interface IReadFilter<out T>
    {
        void Start();

        T Read();

        FilterInfo GetFilterInfo();
    }

    public interface IByteReadFilter : IReadFilter<byte[]>, IStreamSource
    {
        int Read(byte[] buffer, int offset, int count);
    }

    public interface IByteWriteFilter : IWriteFilter<byte[]>
    {
        void Write(byte[] data, int dataSize);
    }

    /// <summary>Hands written bytes on to where the chain ends.</summary>
    public delegate void TargetWriter(byte[] buffer, int offset, int count);

    public class ErrorOccurredEventArgs : EventArgs
    {
        public ErrorOccurredEventArgs(Exception error)
        {
            this.Error = error;
        }

        public Exception Error { get; }
    }

    public interface IFilterThread
    {
        event EventHandler Started;

        event EventHandler Stopped;

        event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;

        string ThreadName { get; set; }

        void Start();

        void Interrupt();
    }

    /// <summary>
    /// Runs on its own thread: starts the chain, reads from its input and writes to its output
    /// until the input ends, it is interrupted or a filter fails, then stops the chain.
    /// </summary>
    public abstract class FilterThread<T> : IFilterThread where T : class
    {
        private readonly ThreadPriority priority;
        private volatile bool interrupted;
        private Thread thread;

        protected FilterThread(ThreadPriority priority)
        {
            this.priority = priority;
        }

        public event EventHandler Started;

        public event EventHandler Stopped;

        public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;

        public string ThreadName { get; set; }

        public IStreamSource Source { get; set; }

        public IReadFilter<T> Input { get; set; }

        public IWriteFilter<T> Output { get; set; }

        public void Start()
        {
            if (this.Input == null || this.Output == null)
            {
                throw new InvalidOperationException("Input and output must be set before the filter thread starts.");
            }

            this.thread = new Thread(this.Run) { IsBackground = true, Priority = this.priority, Name = this.ThreadName };
            this.thread.Start();
        }

        public void Interrupt()
        {
            this.interrupted = true;
            this.Source?.AbortStreaming();
        }

        private void Run()
        {
            try
            {
                this.Output.Start();
                this.Input.Start();
                this.Started?.Invoke(this, EventArgs.Empty);
                while (!this.interrupted)
                {
                    var item = this.Input.Read();
                    if (item == null)
                    {
                        break;
                    }

                    this.Output.Write(item);
                }

                this.Source?.EndStreaming();
                this.Output.Stop();
            }
            catch (Exception e)
            {
                this.ErrorOccurred?.Invoke(this, new ErrorOccurredEventArgs(e));
            }
            finally
            {
                this.Stopped?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class MediaFrameFilterThread : FilterThread<MediaFrame>
    {
        public MediaFrameFilterThread(ThreadPriority priority)
            : base(priority)
        {
        }
    }

    public class ByteFilterThread : FilterThread<byte[]>
    {
        public ByteFilterThread(ThreadPriority priority, int bufferSize = 65536)
            : base(priority)
        {
            this.BufferSize = bufferSize;
        }

        public int BufferSize { get; }
    }

    public interface IFilterChainRunner
    {
        Task ExecuteAsync(CancellationToken ct);

        Task ExecuteAsync(Action startedAction, CancellationToken ct);
    }

    /// <summary>Starts a filter thread and completes when it stops: with its error, or cancelled when the token is.</summary>
    public class FilterChainRunner : IFilterChainRunner
    {
        private readonly IFilterThread filterThread;

        public FilterChainRunner(IFilterThread filterThread)
        {
            this.filterThread = filterThread ?? throw new ArgumentNullException(nameof(filterThread));
        }

        public Task ExecuteAsync(CancellationToken ct)
        {
            return this.ExecuteAsync(null, ct);
        }

        public async Task ExecuteAsync(Action startedAction, CancellationToken ct)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Exception error = null;
            EventHandler started = (s, e) => startedAction?.Invoke();
            EventHandler<ErrorOccurredEventArgs> failed = (s, e) => error = e.Error;
            EventHandler stopped = (s, e) => done.TrySetResult(true);
            this.filterThread.Started += started;
            this.filterThread.ErrorOccurred += failed;
            this.filterThread.Stopped += stopped;
            try
            {
                using (ct.Register(this.filterThread.Interrupt))
                {
                    this.filterThread.Start();
                    await done.Task.ConfigureAwait(false);
                }
            }
            finally
            {
                this.filterThread.Started -= started;
                this.filterThread.ErrorOccurred -= failed;
                this.filterThread.Stopped -= stopped;
            }

            ct.ThrowIfCancellationRequested();
            if (error != null)
            {
                throw error is MediaException ? error : new MediaException("The filter chain failed.", error);
            }
        }
    }

    /// <summary>The end of a chain: writes each frame's bytes to the target.</summary>
    public class TargetWriteFilter : IWriteFilter<byte[]>
    {
        private readonly TargetWriter targetWriter;

        public TargetWriteFilter(TargetWriter targetWriter)
        {
            this.targetWriter = targetWriter ?? throw new ArgumentNullException(nameof(targetWriter));
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Write(byte[] item)
        {
            this.targetWriter(item, 0, item.Length);
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(TargetWriteFilter), this.GetHashCode());
        }
    }

    public interface IStartTimeOffsetFilter : IWriteFilter<MediaFrame>
    {
        IWriteFilter<MediaFrame> Output { get; set; }
    }
}

namespace Telvonex.MediaStreaming
{
    /// <summary>Moves each frame's start time by the start time it was made with, so a stream starts at zero.</summary>
    internal class StartTimeOffsetFilter : IStartTimeOffsetFilter
    {
        private readonly DateTime startTime;

        public StartTimeOffsetFilter(DateTime startTime)
        {
            this.startTime = startTime;
        }

        public IWriteFilter<MediaFrame> Output { get; set; }

        public void Start()
        {
            this.Output.Start();
        }

        public void Stop()
        {
            this.Output.Stop();
        }

        public void Write(MediaFrame item)
        {
            var offset = item.StartTime - this.startTime;
            this.Output.Write(new MediaFrame(item.MajorFormat, item.IsSyncPoint, item.IsDiscontinuity, DateTime.MinValue + (offset < TimeSpan.Zero ? TimeSpan.Zero : offset), item.GetData()));
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(StartTimeOffsetFilter), this.GetHashCode());
        }
    }
}

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Starts a stream at a time: media samples before it are held back, except the last sync point
    /// before it, which is passed on with the first sample at or after it so decoding can start there.
    /// Other frames (media types, configuration) pass at once.
    /// </summary>
    public class FramePreRoller : IWriteFilter<MediaFrame>
    {
        private readonly DateTime startTime;
        private MediaFrame lastSyncPoint;
        private DateTime lastTime = DateTime.MinValue;
        private bool started;

        public FramePreRoller(DateTime startTime)
        {
            this.startTime = startTime;
        }

        public IWriteFilter<MediaFrame> Output { get; set; }

        public bool VerifyTimestamps { get; set; } = true;

        public void Start()
        {
            this.Output.Start();
        }

        public void Stop()
        {
            this.Output.Stop();
        }

        public void Write(MediaFrame item)
        {
            if (item.MajorFormat != MajorFormat.Video && item.MajorFormat != MajorFormat.Audio && item.MajorFormat != MajorFormat.MediaSample)
            {
                this.Output.Write(item);
                return;
            }

            if (this.VerifyTimestamps && item.StartTime < this.lastTime)
            {
                throw new MediaException("Timestamp {0:O} is before the previous {1:O}.", item.StartTime, this.lastTime);
            }

            this.lastTime = item.StartTime;
            if (!this.started)
            {
                if (item.StartTime < this.startTime)
                {
                    if (item.IsSyncPoint)
                    {
                        this.lastSyncPoint = item;
                    }

                    return;
                }

                this.started = true;
                if (this.lastSyncPoint != null && !item.IsSyncPoint)
                {
                    this.Output.Write(this.lastSyncPoint);
                }
            }

            this.Output.Write(item);
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(FramePreRoller), this.GetHashCode());
        }
    }
}
