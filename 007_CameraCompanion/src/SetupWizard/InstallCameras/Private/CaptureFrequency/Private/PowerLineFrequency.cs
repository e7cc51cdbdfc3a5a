/*
 * Classifies a geo id by mains frequency. The 60 Hz list is checked before the mixed list, and any
 * id in neither, including unknown ids, counts as 50 Hz.
 */
namespace CameraCompanion.SetupWizard.InstallCameras.Private.CaptureFrequency.Private
{
  internal class PowerLineFrequency : IPowerLineFrequency
  {
    public RegionFrequency GetFrequency(int geoId)
    {
      if (RegionsWith60Hz.ContainsRegion(geoId))
      {
        return RegionFrequency.AC60Hz;
      }

      if (RegionsWith50And60Hz.ContainsRegion(geoId))
      {
        return RegionFrequency.AC50And60Hz;
      }

      return RegionFrequency.AC50Hz;
    }
  }
}
