using System.Windows;

namespace CameraCompanion.LiveView
{
    /// <summary>
    /// Service for determining whether a given size represents a corridor or panorama
    /// </summary>
    internal interface IResolutionFormatLookup
    {
        bool IsCorridorOrPanorama(Size resolution);
    }
}
