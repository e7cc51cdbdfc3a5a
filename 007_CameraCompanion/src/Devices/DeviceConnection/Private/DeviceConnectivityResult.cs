/*
 * Flags from an HTTP connectivity probe, later reduced to one ConnectivityResult, with
 * authorization taking priority over connectability and certificate trust.
 */
namespace CameraCompanion.Devices.DeviceConnection.Private
{
	internal class DeviceConnectivityResult
	{
		public DeviceConnectivityResult(
			bool isConnectable,
			bool isAuthorized,
			bool isUntrustedCertificate)
		{
			IsConnectable = isConnectable;
			IsAuthorized = isAuthorized;
			IsUntrustedCertificate = isUntrustedCertificate;
		}

		public bool IsConnectable { get; }

		public bool IsAuthorized { get; }

		public bool IsUntrustedCertificate { get; }
	}
}
