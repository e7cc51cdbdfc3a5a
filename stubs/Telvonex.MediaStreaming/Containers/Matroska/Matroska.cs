// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming.Containers.Matroska): reading a recording's byte stream into frames.
using System;
using System.Collections.Generic;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.Containers.Matroska
{
    /// <summary>Reads bytes from a stream by its read method; ends or aborts by the actions given.</summary>
    public class SourceReadFilter : IByteReadFilter
    {
        private readonly Func<byte[], int, int, int> read;
        private readonly Action stopAction;
        private readonly Action disposeAction;
        private bool ended;

        public SourceReadFilter(SourceReader sourceReader, Action disposeAction)
            : this(sourceReader.Read, null, disposeAction)
        {
        }

        public SourceReadFilter(Func<byte[], int, int, int> read, Action stopAction = null, Action disposeAction = null)
        {
            this.read = read ?? throw new ArgumentNullException(nameof(read));
            this.stopAction = stopAction;
            this.disposeAction = disposeAction;
        }

        public void Start()
        {
        }

        public byte[] Read()
        {
            var buffer = new byte[65536];
            var count = this.Read(buffer, 0, buffer.Length);
            if (count <= 0)
            {
                return null;
            }

            Array.Resize(ref buffer, count);
            return buffer;
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            return this.ended ? 0 : this.read(buffer, offset, count);
        }

        public void EndStreaming()
        {
            this.ended = true;
            this.stopAction?.Invoke();
            this.disposeAction?.Invoke();
        }

        public void AbortStreaming()
        {
            this.EndStreaming();
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(SourceReadFilter), this.GetHashCode());
        }
    }

    /// <summary>Reads from its input in spans of at least the minimum length.</summary>
    public class BufferingDataSpanReader : IReadFilter<byte[]>
    {
        private readonly int minimumLength;

        public BufferingDataSpanReader(uint minimumLength)
            : this((int)minimumLength)
        {
        }

        public BufferingDataSpanReader(int minimumLength)
        {
            this.minimumLength = minimumLength;
        }

        public IByteReadFilter Input { get; set; }

        public void Start()
        {
            this.Input.Start();
        }

        public byte[] Read()
        {
            var span = new List<byte>();
            while (span.Count < this.minimumLength)
            {
                var data = this.Input.Read();
                if (data == null)
                {
                    break;
                }

                span.AddRange(data);
            }

            return span.Count == 0 ? null : span.ToArray();
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(BufferingDataSpanReader), this.GetHashCode());
        }
    }

    /// <summary>
    /// Reads frames from a Matroska stream. The stand-in knows no Matroska layout: it reads the
    /// stream to its end and yields no frames.
    /// </summary>
    public class MatroskaStreamReader : IReadFilter<MediaFrame>
    {
        public MatroskaStreamReader()
            : this(DirectShowMediaSubtype.Unknown, DirectShowMediaSubtype.Unknown, true)
        {
        }

        public MatroskaStreamReader(DirectShowMediaSubtype videoSubtype, DirectShowMediaSubtype audioSubtype, bool includeMediaTypes)
        {
            this.VideoSubtype = videoSubtype;
            this.AudioSubtype = audioSubtype;
            this.IncludeMediaTypes = includeMediaTypes;
        }

        public DirectShowMediaSubtype VideoSubtype { get; }

        public DirectShowMediaSubtype AudioSubtype { get; }

        public bool IncludeMediaTypes { get; }

        public IReadFilter<byte[]> Input { get; set; }

        public void Start()
        {
            this.Input.Start();
        }

        public MediaFrame Read()
        {
            while (this.Input.Read() != null)
            {
            }

            return null;
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(MatroskaStreamReader), this.GetHashCode());
        }
    }

    public interface IEnsureIncreasingTimeFilter : IWriteFilter<MediaFrame>
    {
        IWriteFilter<MediaFrame> Output { get; set; }
    }

    /// <summary>Keeps frame start times from going backwards: a frame earlier than the last gets the last time, and the caller is told.</summary>
    internal class EnsureIncreasingTimeFilter : IEnsureIncreasingTimeFilter
    {
        private readonly Action<MediaFrame, DateTime, DateTime> timeModified;
        private DateTime last = DateTime.MinValue;

        public EnsureIncreasingTimeFilter(Action<MediaFrame, DateTime, DateTime> timeModified)
        {
            this.timeModified = timeModified;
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
            if (item.StartTime < this.last)
            {
                var modified = new MediaFrame(item.MajorFormat, item.IsSyncPoint, item.IsDiscontinuity, this.last, item.GetData());
                this.timeModified?.Invoke(item, item.StartTime, this.last);
                item = modified;
            }

            this.last = item.StartTime;
            this.Output.Write(item);
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(EnsureIncreasingTimeFilter), this.GetHashCode());
        }
    }
}
