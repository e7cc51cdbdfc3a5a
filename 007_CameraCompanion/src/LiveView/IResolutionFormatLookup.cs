using System.Windows;

namespace CameraCompanion.LiveView
{
    internal interface IResolutionFormatLookup
    {
        bool IsCorridorOrPanorama(Size resolution);
    }
}
