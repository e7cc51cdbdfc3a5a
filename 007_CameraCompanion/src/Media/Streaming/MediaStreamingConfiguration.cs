/*
 * Holds streaming settings in a form XmlSerializer can read and write. Defaults are set by the
 * constructor. The timeouts are stored as strings, and the TimeSpan properties convert to and from
 * those strings on each access.
 */
namespace CameraCompanion.Media.Streaming
{
	using System;
	using System.Globalization;
	using System.Xml.Serialization;

	using Telvonex.Core.Logging;

	/// <summary>
	/// Configuration for the media streaming service.
	/// </summary>
	[Serializable]
	[XmlRoot("MediaStreamingConfiguration")]
	public class MediaStreamingConfiguration
	{
		/// <summary>
		/// These defaults remain for any element missing from deserialized XML, because the
		/// serializer sets only the elements it finds.
		/// </summary>
		public MediaStreamingConfiguration()
		{
			this.ConnectTimeout = TimeSpan.FromSeconds(15);
			this.KeepConnectionTimeout = TimeSpan.FromSeconds(35);
			this.MaxNumberBufferedFrames = 200;
			this.MaxRtpSequenceNumberGap = 2500;
		}

		[XmlIgnore]
		public TimeSpan ConnectTimeout
		{
			get
			{
				return TimeSpan.Parse(this.ConnectTimeoutString, CultureInfo.InvariantCulture);
			}
			set
			{
				// TimeSpan.ToString() gives the invariant "c" form, so 15 seconds becomes
				// "00:00:15", which the getter's invariant parse reads back.
				this.ConnectTimeoutString = value.ToString();
			}
		}

		/// <summary>
		/// This string is the stored value that is serialized. ConnectTimeout is derived from it.
		/// </summary>
		[XmlElement("ConnectTimeout")]
		public string ConnectTimeoutString { get; set; }

		[XmlIgnore]
		public TimeSpan KeepConnectionTimeout
		{
			get
			{
				return TimeSpan.Parse(this.KeepConnectionTimeoutString, CultureInfo.InvariantCulture);
			}
			set
			{
				this.KeepConnectionTimeoutString = value.ToString();
			}
		}

		[XmlElement("KeepConnectionTimeout")]
		public string KeepConnectionTimeoutString { get; set; }

		[XmlElement("MaxNumberBufferedFrames")]
		public int MaxNumberBufferedFrames { get; set; }

		[XmlElement("MaxRtpSequenceNumberGap")]
		public int MaxRtpSequenceNumberGap { get; set; }
	}
}
