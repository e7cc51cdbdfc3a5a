// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming): media frames, media types and the filter contracts chains are built from.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.MediaStreaming
{
    public enum MajorFormat
    {
        Unknown,
        Video,
        Audio,
        Text,
        Metadata,
        /// <summary>The stream's media types; the program names this one frame three ways.</summary>
        MediaTypes,
        MediaType = MediaTypes,
        MediaTypeFrame = MediaTypes,
        VideoInfo,
        Configuration,
        Trick,
        /// <summary>A video frame; the program names it three ways.</summary>
        Visual = Video,
        MediaSample = Video,
        /// <summary>An audio frame; the program names it two ways.</summary>
        MediaAudio = Audio
    }

    public enum ErrorMediaType
    {
        Video,
        Audio
    }

    public enum VideoEncoding
    {
        Jpeg,
        H264,
        H265
    }

    public enum DirectShowMediaSubtype
    {
        Unknown,
        AVC1,
        WAVE,
        Mpeg4Audio
    }

    /// <summary>One frame of a stream: what it carries, when it starts and its bytes.</summary>
    public class MediaFrame
    {
        private readonly byte[] data;

        public MediaFrame(MajorFormat majorFormat, bool isSyncPoint, bool isDiscontinuity, DateTime startTime, byte[] data)
        {
            this.MajorFormat = majorFormat;
            this.IsSyncPoint = isSyncPoint;
            this.IsDiscontinuity = isDiscontinuity;
            this.StartTime = startTime;
            this.data = data ?? Array.Empty<byte>();
        }

        public MajorFormat MajorFormat { get; }

        public bool IsSyncPoint { get; }

        public bool IsDiscontinuity { get; }

        public DateTime StartTime { get; }

        public byte[] GetData()
        {
            return this.data;
        }

        public override string ToString()
        {
            return $"{this.MajorFormat} {this.StartTime:O} ({this.data.Length} bytes)";
        }
    }

    public class FilterInfo
    {
        public FilterInfo(string name, int id)
        {
            this.Name = name;
            this.Id = id;
        }

        public string Name { get; }

        public int Id { get; }

        public override string ToString()
        {
            return $"{this.Name}#{this.Id}";
        }
    }

    public class Resolution
    {
        public Resolution(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        }

        public int Width { get; }

        public int Height { get; }
    }

    /// <summary>The type of one stream of a recording: its major format, its encoding and its serialized form.</summary>
    public class TelvonexMediaType
    {
        public TelvonexMediaType(MajorFormat majorFormat, VideoEncoding? videoEncoding, Resolution resolution, byte[] data)
        {
            this.MajorFormat = majorFormat;
            this.VideoEncoding = videoEncoding;
            this.Resolution = resolution;
            this.Data = data ?? Array.Empty<byte>();
        }

        public MajorFormat MajorFormat { get; }

        public VideoEncoding? VideoEncoding { get; }

        public Resolution Resolution { get; }

        public byte[] Data { get; }
    }

    public class VideoInformation
    {
        public VideoInformation(VideoEncoding videoEncoding, Resolution resolution)
        {
            this.VideoEncoding = videoEncoding;
            this.Resolution = resolution;
        }

        public VideoEncoding VideoEncoding { get; }

        public Resolution Resolution { get; }
    }

    public interface ITelvonexMediaTypeService
    {
        IReadOnlyList<TelvonexMediaType> GetMediaTypes(MediaFrame mediaFrame);

        IReadOnlyList<TelvonexMediaType> GetMediaTypes(IEnumerable<byte> mediaTypeData);

        TelvonexMediaType TryGetVideoType(IEnumerable<TelvonexMediaType> mediaTypes);

        MediaFrame CreateMediaTypeFrame(TelvonexMediaType mediaType);

        VideoInformation GetVideoInformation(TelvonexMediaType videoMediaType);
    }

    /// <summary>
    /// Reads and writes the media types frame: each type as its major format, its encoding (or -1),
    /// its width and height, the length of its data and the data, all little-endian.
    /// </summary>
    internal class TelvonexMediaTypeService : ITelvonexMediaTypeService
    {
        public IReadOnlyList<TelvonexMediaType> GetMediaTypes(MediaFrame mediaFrame)
        {
            return this.GetMediaTypes(mediaFrame.GetData());
        }

        public IReadOnlyList<TelvonexMediaType> GetMediaTypes(IEnumerable<byte> mediaTypeData)
        {
            var bytes = mediaTypeData.ToArray();
            var result = new List<TelvonexMediaType>();
            var position = 0;
            while (position + 20 <= bytes.Length)
            {
                var majorFormat = (MajorFormat)BitConverter.ToInt32(bytes, position);
                var encoding = BitConverter.ToInt32(bytes, position + 4);
                var width = BitConverter.ToInt32(bytes, position + 8);
                var height = BitConverter.ToInt32(bytes, position + 12);
                var length = BitConverter.ToInt32(bytes, position + 16);
                position += 20;
                if (length < 0 || position + length > bytes.Length)
                {
                    throw new MediaException("Invalid media types frame.");
                }

                var data = bytes.Skip(position).Take(length).ToArray();
                position += length;
                result.Add(new TelvonexMediaType(majorFormat, encoding < 0 ? (VideoEncoding?)null : (VideoEncoding)encoding, new Resolution(width, height), data));
            }

            return result;
        }

        public TelvonexMediaType TryGetVideoType(IEnumerable<TelvonexMediaType> mediaTypes)
        {
            return mediaTypes?.FirstOrDefault(t => t.MajorFormat == MajorFormat.Video);
        }

        public MediaFrame CreateMediaTypeFrame(TelvonexMediaType mediaType)
        {
            var bytes = new List<byte>();
            if (mediaType != null)
            {
                bytes.AddRange(BitConverter.GetBytes((int)mediaType.MajorFormat));
                bytes.AddRange(BitConverter.GetBytes(mediaType.VideoEncoding.HasValue ? (int)mediaType.VideoEncoding.Value : -1));
                bytes.AddRange(BitConverter.GetBytes(mediaType.Resolution?.Width ?? 0));
                bytes.AddRange(BitConverter.GetBytes(mediaType.Resolution?.Height ?? 0));
                bytes.AddRange(BitConverter.GetBytes(mediaType.Data.Length));
                bytes.AddRange(mediaType.Data);
            }

            return new MediaFrame(MajorFormat.MediaTypes, true, false, DateTime.MinValue, bytes.ToArray());
        }

        public VideoInformation GetVideoInformation(TelvonexMediaType videoMediaType)
        {
            if (videoMediaType?.VideoEncoding == null)
            {
                throw new MediaException("The media type is no video type.");
            }

            return new VideoInformation(videoMediaType.VideoEncoding.Value, videoMediaType.Resolution);
        }
    }

    public class MediaException : Exception
    {
        public MediaException(string message)
            : base(message)
        {
        }

        public MediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public MediaException(string format, params object[] args)
            : base(string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args))
        {
        }

        public MediaException(Exception innerException, string format, params object[] args)
            : base(string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args), innerException)
        {
        }

        public MediaException(string message, ErrorMediaType mediaType, Exception innerException = null)
            : base(message, innerException)
        {
            this.MediaType = mediaType;
        }

        public ErrorMediaType? MediaType { get; }
    }

    public class UnauthorizedMediaAccessException : MediaException
    {
        public UnauthorizedMediaAccessException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
