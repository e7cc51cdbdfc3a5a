namespace CameraCompanion.Media.Streaming
{
	using System;

	/// <summary>
	/// Constants class for external COM class id invariants
	/// </summary>
	public static class ExternalComClsid
	{
		/// <summary>
		/// COM class ids of the external components; each value must exactly match the registered
		/// class.
		/// </summary>
		public static readonly Guid AacDecoder = new Guid("ba7a56eb-d1b9-443b-96e9-086532a378f1");

		/// <summary>
		/// MJPEG decoder.
		/// </summary>
		public static readonly Guid MjpegDecoder = new Guid("29020fe0-3833-4be2-a7f0-42841d4b45f0");

		/// <summary>
		/// MPEG-4 decoder.
		/// </summary>
		public static readonly Guid Mpeg4Decoder = new Guid("c32fe9f1-a857-48b0-b7bf-065b5792f28d");

		/// <summary>
		/// H264 decoder
		/// </summary>
		public static readonly Guid H264Decoder = new Guid("7340F0E4-AEDA-47C6-8971-9DB314030BD7");

		/// <summary>
		/// H265 decoder
		/// </summary>
		public static readonly Guid H265Decoder = new Guid("E3ECEDF2-35C3-4E05-BCA2-F7D138B06265");

		/// <summary>
		/// Source filter
		/// </summary>
		public static readonly Guid TelvonexSrcFilter = new Guid("CE19EA22-CD5A-427C-8B57-F0FA91D6DBB8");

		/// <summary>
		/// Audio Component
		/// </summary>
		public static readonly Guid AudioComponent = new Guid("53D71A20-15BA-4884-A778-07A75F6049F4");

		/// <summary>
		/// File Writer filter
		/// </summary>
		public static readonly Guid TelvonexFileWriter = new Guid("FFBCF410-CF16-4391-AB6C-B5613061EDA8");
	}
}
