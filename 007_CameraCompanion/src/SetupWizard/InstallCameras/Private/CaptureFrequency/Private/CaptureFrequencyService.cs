/*
 * Sets a camera's capture frequency to match the mains frequency of a region. The region id is
 * mapped to a frequency, the frequency to a parameter string, and the resulting parameter pair is
 * written to the device. For mixed-frequency regions the parameter collection comes back null and
 * nothing is written. The service keeps no state beyond its two injected collaborators.
 */
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Devices;
using CameraCompanion.Wrappers.Vapix.Param;
using Parameters = Telvonex.Vapix.Parameters;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.CaptureFrequency.Private
{
  internal class CaptureFrequencyService : ICaptureFrequencyService
  {
    private const string Frequency50Hz = "50Hz";
    private const string Frequency60Hz = "60Hz";
    private const string Yes = "yes";

    private readonly IParamClientWrapper paramClientWrapper;
    private readonly IPowerLineFrequency powerLineFrequency;

    public CaptureFrequencyService(IParamClientWrapper paramClientWrapper, IPowerLineFrequency powerLineFrequency)
    {
      this.paramClientWrapper = paramClientWrapper;
      this.powerLineFrequency = powerLineFrequency;
    }

    public Task SetCaptureFrequencyAsync(Device device, int geoId, CancellationToken ct)
    {
      NameValueCollection parameters = GetSetCaptureFrequencyParameters(geoId);
      return SetParametersAsync(device, parameters, ct);
    }

    private NameValueCollection GetSetCaptureFrequencyParameters(int geoId)
    {
      var frequency = GetCaptureFrequencyAsString(powerLineFrequency.GetFrequency(geoId));

      Log.Info(frequency is null
        ? $"CaptureFrequency not set: Region (geo id: {geoId}) with mixed AC frequency"
        : $"CaptureFrequency will be set to: {frequency}");
      if (frequency is null)
      {
        return null;
      }

      // Both parameters go out in one call: CaptureFrequencySet set to yes, and the frequency on
      // image source index 0. For example, AC60Hz yields "60Hz".
      return new NameValueCollection
      {
        {Parameters.System.CaptureFrequencySet, Yes},
        {Parameters.ImageSource.I(0).CaptureFrequency, frequency}
      };
    }

    private static string GetCaptureFrequencyAsString(RegionFrequency frequency)
    {
      switch (frequency)
      {
        case RegionFrequency.AC50Hz:
          return Frequency50Hz;

        case RegionFrequency.AC60Hz:
          return Frequency60Hz;

        case RegionFrequency.AC50And60Hz:
          return null;

        // Any enum value other than the three handled ones fails through Asserter instead of being
        // ignored.
        default:
          throw Asserter.FailException("Unknown capture frequency enum value");
      }
    }

    private async Task SetParametersAsync(Device device, NameValueCollection parameters, CancellationToken ct)
    {
      // Null means the region uses both frequencies. This check is how SetCaptureFrequencyAsync
      // skips the write without testing the collection itself.
      if (parameters is null)
      {
        Log.Info($"Capture frequency not set on {device}.");
        return;
      }

      Log.Info($"Setting capture frequency on {device}.");
      await paramClientWrapper.TrySetParametersAsync(device, parameters, ct);
    }
  }
}
