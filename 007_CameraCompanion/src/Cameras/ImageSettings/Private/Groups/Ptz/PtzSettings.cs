/*
 * Carries the PTZ response encoding value as read-only data for the PTZ group.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Ptz
{
    class PtzSettings
    {
        public PtzSettings(string ptzResponseEncoding)
        {
            PtzResponseEncoding = ptzResponseEncoding;
        }
        
        public string PtzResponseEncoding { get; }
    }
}
