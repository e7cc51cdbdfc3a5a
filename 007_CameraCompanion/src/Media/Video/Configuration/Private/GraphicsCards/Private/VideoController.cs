/*
 * Converts one WMI video controller's raw property values into typed fields. Null properties
 * become null strings, adapter id 0 or a disabled state, which GraphicsCardService then filters
 * out.
 */
namespace CameraCompanion.Media.Video.Configuration.Private.GraphicsCards.Private
{
    internal class VideoController
    {
        public VideoController(object adapterRam, object pnpDeviceId, object name, object status)
        {
            AdapterRam = adapterRam?.ToString();
            AdapterId = pnpDeviceId == null ? 0 : GraphicsCardHelper.ExtractAdapterId(pnpDeviceId.ToString());
            Name = name?.ToString();
            IsEnabled = GraphicsCardHelper.IsAdapterEnabled(status);
        }

        public string AdapterRam { get; private set; }

        public uint AdapterId { get; private set; }

        public string Name { get; private set; }

        public bool IsEnabled { get; private set; }
    }
}
