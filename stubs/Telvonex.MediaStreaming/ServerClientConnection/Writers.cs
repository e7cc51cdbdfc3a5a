// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming.ServerClientConnection): the writers that turn frames into the stream a client reads.
using System;
using System.IO;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.ServerClientConnection
{
    /// <summary>Base of the frame writers: start and stop pass down the chain.</summary>
    public abstract class FrameWriter<TOut> : IWriteFilter<MediaFrame>
    {
        public IWriteFilter<TOut> Output { get; set; }

        public virtual void Start()
        {
            this.Output.Start();
        }

        public virtual void Stop()
        {
            this.Output.Stop();
        }

        public abstract void Write(MediaFrame item);

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(this.GetType().Name, this.GetHashCode());
        }
    }

    /// <summary>Writes each frame as its major format, sync flag, start time ticks and length, then its bytes.</summary>
    public class MediaFrameStreamWriter : FrameWriter<byte[]>
    {
        public override void Write(MediaFrame item)
        {
            var data = item.GetData();
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write((int)item.MajorFormat);
                writer.Write(item.IsSyncPoint);
                writer.Write(item.StartTime.Ticks);
                writer.Write(data.Length);
                writer.Write(data);
                writer.Flush();
                this.Output.Write(stream.ToArray());
            }
        }
    }

    /// <summary>Passes frames on and, when the chain stops, writes an empty frame that marks the end of the stream.</summary>
    public class EndOfStreamFrameWriter : FrameWriter<MediaFrame>
    {
        private DateTime lastStartTime = DateTime.MinValue;

        public override void Write(MediaFrame item)
        {
            this.lastStartTime = item.StartTime;
            this.Output.Write(item);
        }

        public override void Stop()
        {
            this.Output.Write(new MediaFrame(MajorFormat.Unknown, false, true, this.lastStartTime, Array.Empty<byte>()));
            base.Stop();
        }
    }

    /// <summary>Writes a configuration frame with the stream's duration, position, speed and buffer size before the first frame.</summary>
    public class StreamInfoWriter : FrameWriter<MediaFrame>
    {
        private readonly TimeSpan? duration;
        private readonly TimeSpan? position;
        private readonly double speed;
        private readonly int bufferSize;
        private bool written;

        public StreamInfoWriter()
            : this(null, null, 1.0, 0)
        {
        }

        /// <summary>The buffer given as a time is written in milliseconds.</summary>
        public StreamInfoWriter(TimeSpan? duration, TimeSpan? position, double speed, TimeSpan bufferTime)
            : this(duration, position, speed, (int)bufferTime.TotalMilliseconds)
        {
        }

        public StreamInfoWriter(TimeSpan? duration, TimeSpan? position, double speed, int bufferSize)
        {
            this.duration = duration;
            this.position = position;
            this.speed = speed;
            this.bufferSize = bufferSize;
        }

        public override void Write(MediaFrame item)
        {
            if (!this.written)
            {
                this.written = true;
                var info = System.Text.Encoding.UTF8.GetBytes(FormattableString.Invariant($"duration={this.duration?.Ticks};position={this.position?.Ticks};speed={this.speed};buffer={this.bufferSize}"));
                this.Output.Write(new MediaFrame(MajorFormat.Configuration, true, false, item.StartTime, info));
            }

            this.Output.Write(item);
        }
    }

    public class VideoInfoEventArgs : EventArgs
    {
        public VideoInfoEventArgs(VideoInfo videoInfo)
        {
            this.VideoInfo = videoInfo;
        }

        public VideoInfo VideoInfo { get; }
    }

    /// <summary>The transforms a video info frame carries.</summary>
    public class VideoInfo
    {
        public VideoInfo(Matrix transformSensorToVideo, Matrix transformMetadataToVideo)
        {
            this.TransformSensorToVideo = transformSensorToVideo;
            this.TransformMetadataToVideo = transformMetadataToVideo;
        }

        public Matrix TransformSensorToVideo { get; }

        public Matrix TransformMetadataToVideo { get; }

        /// <summary>Reads the two 3x3 matrices (row by row, as doubles) a video info frame holds.</summary>
        public static VideoInfo FromMediaFrame(MediaFrame mediaFrame)
        {
            var data = mediaFrame.GetData();
            if (data.Length < 2 * 9 * sizeof(double))
            {
                throw new MediaException("Invalid video info frame.");
            }

            Matrix Read(int offset)
            {
                var elements = new double[9];
                for (var i = 0; i < 9; i++)
                {
                    elements[i] = BitConverter.ToDouble(data, offset + i * sizeof(double));
                }

                return new Matrix(elements);
            }

            return new VideoInfo(Read(0), Read(9 * sizeof(double)));
        }
    }

    public class Matrix
    {
        public Matrix(double[] elements)
        {
            this.Elements = elements;
        }

        public double[] Elements { get; }

        public string MatrixText => string.Join(" ", Array.ConvertAll(this.Elements, e => e.ToString(System.Globalization.CultureInfo.InvariantCulture)));
    }
}
