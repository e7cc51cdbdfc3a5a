/*
 * Holds the geo ids treated as 60 Hz regions. An id listed here takes precedence over the mixed
 * list, because PowerLineFrequency checks this set first.
 */
using System.Collections.Generic;
using System.Linq;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.CaptureFrequency.Private
{
  internal static class RegionsWith60Hz
  {
    /// <summary>
    /// The order of entries has no effect. Enumerable.Contains on this field delegates to the
    /// HashSet's own hash lookup.
    /// </summary>
    private static readonly IEnumerable<int> Regions = new HashSet<int>
    {
      10,
      300,
      2,
      302,
      22,
      24,
      20,
      32,
      39,
      307,
      51,
      54,
      56,
      65,
      66,
      72,
      322,
      99,
      101,
      103,
      106,
      166,
      80,
      332,
      182,
      131,
      192,
      187,
      201,
      202,
      205,
      134,
      207,
      181,
      237,
      225,
      244,
      249,
      252,
      351
    };

    public static bool ContainsRegion(int geoId)
    {
      return Regions.Contains(geoId);
    }
  }
}
