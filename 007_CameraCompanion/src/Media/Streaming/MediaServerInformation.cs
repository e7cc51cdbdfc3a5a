namespace CameraCompanion.Media.Streaming
{
	using global::Common;

	using CameraCompanion.LiveView;

	/// <summary>
	/// Represents information on how media is served
	/// </summary>
	public sealed class MediaServerInformation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MediaServerInformation"/> class.
		/// </summary>
		/// <param name="serialNumber">The serial number of the camera that serves the stream</param>
		/// <param name="imageIndex">The video source index of the serving stream</param>
		public MediaServerInformation(SerialNumber serialNumber, ImageIndex imageIndex)
		{
			// Both values are stored unchecked and identify the camera and video source serving
			// the stream.
			this.SerialNumber = serialNumber;
			this.ImageIndex = imageIndex;
		}

		/// <summary>
		/// Gets the serial number of the serving source.
		/// </summary>
		public SerialNumber SerialNumber { get; }

		/// <summary>
		/// Gets the imageindex of the serving source
		/// </summary>
		public ImageIndex ImageIndex { get; }
	}
}
