// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming.Containers.Matroska): reading a recording's byte stream into frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NEbml.Core;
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
    /// Reads frames from a Matroska stream (over NEbml's EBML reader): the media types of its
    /// tracks when asked for, then each block of its clusters as a frame of its track's kind,
    /// timed from the segment's date.
    /// </summary>
    public class MatroskaStreamReader : IReadFilter<MediaFrame>
    {
        private static readonly Dictionary<string, VideoEncoding> Codecs = new Dictionary<string, VideoEncoding>
        {
            ["V_MPEG4/ISO/AVC"] = VideoEncoding.H264,
            ["V_MPEGH/ISO/HEVC"] = VideoEncoding.H265,
            ["V_MJPEG"] = VideoEncoding.Jpeg,
        };

        private readonly Dictionary<ulong, MajorFormat> tracks = new Dictionary<ulong, MajorFormat>();
        private EbmlReader reader;
        private DateTime segmentStart = DateTime.SpecifyKind(new DateTime(2001, 1, 1), DateTimeKind.Utc);
        private ulong timeScale = 1000000;
        private ulong clusterTime;
        private bool inCluster;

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
            this.reader = new EbmlReader(new SpanStream(this.Input));
        }

        public MediaFrame Read()
        {
            while (true)
            {
                if (!this.reader.ReadNext())
                {
                    if (!this.inCluster)
                    {
                        return null;
                    }

                    this.reader.LeaveContainer();
                    this.inCluster = false;
                    continue;
                }

                switch (this.reader.ElementId.EncodedValue)
                {
                    case 0x18538067:
                    case 0x1F43B675:
                        this.inCluster = this.reader.ElementId.EncodedValue == 0x1F43B675;
                        this.reader.EnterContainer();
                        break;
                    case 0x1549A966:
                        this.Children(id => this.segmentStart = id == 0x4461 ? this.reader.ReadDate() : this.segmentStart, id => this.timeScale = id == 0x2AD7B1 ? this.reader.ReadUInt() : this.timeScale);
                        break;
                    case 0x1654AE6B:
                        var types = this.ReadTracks();
                        if (this.IncludeMediaTypes && types.Count > 0)
                        {
                            var service = new TelvonexMediaTypeService();
                            return new MediaFrame(MajorFormat.MediaTypes, true, false, this.segmentStart, types.SelectMany(t => service.CreateMediaTypeFrame(t).GetData()).ToArray());
                        }

                        break;
                    case 0xE7:
                        this.clusterTime = this.reader.ReadUInt();
                        break;
                    case 0xA3:
                        var block = new byte[this.reader.ElementSize];
                        this.reader.ReadBinary(block, 0, block.Length);
                        if (this.tracks.TryGetValue(block[0] & 0x7FUL, out var majorFormat))
                        {
                            var time = (long)this.clusterTime + (short)((block[1] << 8) | block[2]);
                            return new MediaFrame(majorFormat, (block[3] & 0x80) != 0, false, this.segmentStart.AddTicks(time * (long)this.timeScale / 100), block.Skip(4).ToArray());
                        }

                        break;
                }
            }
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(MatroskaStreamReader), this.GetHashCode());
        }

        /// <summary>The types of the video and audio tracks; their numbers are kept to type their blocks.</summary>
        private List<TelvonexMediaType> ReadTracks()
        {
            var types = new List<TelvonexMediaType>();
            this.Children(entry =>
            {
                ulong number = 0, kind = 0, width = 0, height = 0;
                var codec = string.Empty;
                this.Children(
                    id => number = id == 0xD7 ? this.reader.ReadUInt() : number,
                    id => kind = id == 0x83 ? this.reader.ReadUInt() : kind,
                    id => codec = id == 0x86 ? this.reader.ReadAscii() : codec,
                    id =>
                    {
                        if (id == 0xE0)
                        {
                            this.Children(v => width = v == 0xB0 ? this.reader.ReadUInt() : width, v => height = v == 0xBA ? this.reader.ReadUInt() : height);
                        }
                    });
                if (kind == 1 || kind == 2)
                {
                    var majorFormat = kind == 1 ? MajorFormat.Video : MajorFormat.Audio;
                    this.tracks[number] = majorFormat;
                    types.Add(new TelvonexMediaType(majorFormat, kind == 1 && Codecs.TryGetValue(codec, out var encoding) ? encoding : (VideoEncoding?)null, new Resolution((int)width, (int)height), null));
                }
            });
            return types;
        }

        /// <summary>Reads the current element's children, each handed to every reader by its id.</summary>
        private void Children(params Action<ulong>[] readers)
        {
            this.reader.EnterContainer();
            while (this.reader.ReadNext())
            {
                var id = this.reader.ElementId.EncodedValue;
                Array.ForEach(readers, read => read(id));
            }

            this.reader.LeaveContainer();
        }

        /// <summary>The spans of the input as one stream, read forwards.</summary>
        private class SpanStream : Stream
        {
            private readonly IReadFilter<byte[]> input;
            private byte[] span = Array.Empty<byte>();
            private int offset;
            private long position;

            public SpanStream(IReadFilter<byte[]> input)
            {
                this.input = input;
            }

            public override bool CanRead => true;

            public override bool CanSeek => false;

            public override bool CanWrite => false;

            public override long Length => throw new NotSupportedException();

            public override long Position
            {
                get => this.position;
                set => throw new NotSupportedException();
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                while (this.offset == this.span.Length)
                {
                    this.span = this.input.Read();
                    this.offset = 0;
                    if (this.span == null)
                    {
                        this.span = Array.Empty<byte>();
                        return 0;
                    }
                }

                var read = Math.Min(count, this.span.Length - this.offset);
                Array.Copy(this.span, this.offset, buffer, offset, read);
                this.offset += read;
                this.position += read;
                return read;
            }

            public override void Flush()
            {
            }

            /// <summary>Forwards only, by reading past the bytes (how the EBML reader skips an element).</summary>
            public override long Seek(long offset, SeekOrigin origin)
            {
                var target = (origin == SeekOrigin.Current ? this.position : origin == SeekOrigin.Begin ? 0 : throw new NotSupportedException()) + offset;
                var skipped = new byte[4096];
                while (this.position < target && this.Read(skipped, 0, (int)Math.Min(skipped.Length, target - this.position)) > 0)
                {
                }

                return this.position;
            }

            public override void SetLength(long value) => throw new NotSupportedException();

            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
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
