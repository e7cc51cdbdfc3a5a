/*
 * Holds five read-only capability flags for a device, each fixed once at construction and exposed
 * through a getter-only property.
 */
namespace CameraCompanion.Devices.Cache
{
	public class DeviceCapabilities
	{
		/// <summary>
		/// Every flag defaults to false, so new DeviceCapabilities(hasPirSupport: true) yields a
		/// value with only HasPirSupport set.
		/// </summary>
		public DeviceCapabilities(bool hasApplicationSupport = false, bool hasPirSupport = false,
			bool hasLightSupport = false, bool hasLocalStorageSupport = false, bool hasNetworkStorageSupport = false)
		{
			HasApplicationSupport = hasApplicationSupport;
		    HasPirSupport = hasPirSupport;
		    HasLightSupport = hasLightSupport;
		    HasLocalStorageSupport = hasLocalStorageSupport;
		    HasNetworkStorageSupport = hasNetworkStorageSupport;
		}

		public bool HasApplicationSupport { get; }
	    public bool HasPirSupport { get; }
	    public bool HasLightSupport { get; }
	    public bool HasLocalStorageSupport { get; }
	    public bool HasNetworkStorageSupport { get; }
	}
}
