/*
 * Holds the geo ids treated as using both 50 and 60 Hz. PowerLineFrequency consults it only after
 * ruling out the 60 Hz list.
 */
using System.Collections.Generic;
using System.Linq;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.CaptureFrequency.Private
{
  internal static class RegionsWith50And60Hz
  {
    private static readonly IEnumerable<int> Regions = new HashSet<int>
    {
      122,
      333,
      318
    };

    public static bool ContainsRegion(int geoId)
    {
      return Regions.Contains(geoId);
    }
  }
}
