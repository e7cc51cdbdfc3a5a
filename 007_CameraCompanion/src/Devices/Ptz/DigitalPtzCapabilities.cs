/*
 * Immutable result saying whether a camera supports digital PTZ and whether its default view area
 * is enabled.
 */
namespace CameraCompanion.Devices.Ptz
{
    public class DigitalPtzCapabilities
    {
        public DigitalPtzCapabilities(
            bool digitalPtzSupported,
            bool isDefaultViewAreaEnabled)
        {
            DigitalPtzSupported = digitalPtzSupported;
            IsDefaultViewAreaEnabled = isDefaultViewAreaEnabled;
        }

        public bool DigitalPtzSupported { get; }

        public bool IsDefaultViewAreaEnabled { get; }
    }
}
