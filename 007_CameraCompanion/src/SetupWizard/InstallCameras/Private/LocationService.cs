/*
 * Finds the user's nation geo id once per single instance and caches it. The Windows user setting
 * is read first, and if that call throws Win32Exception, the current RegionInfo geo id is returned
 * instead.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
  [SingleInstance]
  internal class LocationService : ILocationService
  {
    /// <summary>
    /// Lazy defers the lookup until the first GetCurrentLocation call and runs it once. Later calls
    /// reuse the cached value.
    /// </summary>
    private readonly Lazy<int> geoId = new Lazy<int>(GetLocation);

    public int GetCurrentLocation()
    {
      return geoId.Value;
    }

    private static int GetLocation()
    {
      try
      {
        int geoId = NativeMethods.GetUserGeoID(NativeMethods.GeoIdType.Nation);
        Log.Info("Current location: {0}", geoId);
        return geoId;
      }
      catch (Win32Exception ex)
      {
        Log.Error("Failed to get current location: {0}", ex);
      }
      Log.Info("Current location will be set to: {0}", RegionInfo.CurrentRegion.GeoId);
      return RegionInfo.CurrentRegion.GeoId;      
    }
  }
}
