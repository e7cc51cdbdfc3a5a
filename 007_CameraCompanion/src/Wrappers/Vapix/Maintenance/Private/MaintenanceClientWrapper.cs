/*
 * Three thin adapters let the app's Device objects reach device-level Vapix clients. Each method
 * converts the Device with the injected converter and awaits the matching client call, passing the
 * cancellation token through unchanged. MaintenanceClientWrapper restarts a device or restores its
 * settings. HttpConnectivityClientWrapper reports HTTP connectivity for a user group within a
 * timeout, and ServerReportClientWrapper returns a generated report as a string. The classes hold
 * no state beyond their two injected dependencies, so calls need no particular order.
 */
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix;
using Telvonex.Vapix.Maintenance;
using Telvonex.Vapix.Param;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.Maintenance.Private
{
  internal class MaintenanceClientWrapper : IMaintenanceClientWrapper
  {
    private readonly IMaintenanceClient maintenanceClient;
    private readonly IToVapixDeviceConverter toVapixDeviceConverter;

    public MaintenanceClientWrapper(IMaintenanceClient maintenanceClient, IToVapixDeviceConverter toVapixDeviceConverter)
    {
      this.maintenanceClient = maintenanceClient;
      this.toVapixDeviceConverter = toVapixDeviceConverter;
    }

    public async Task RestartAsync(Device device, System.Threading.CancellationToken ct)
    {
      // The null check runs before conversion, so a null device fails here rather than inside the
      // converter or the client.
      Parameter.RequiresNotNull(device);

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      await maintenanceClient.RestartAsync(vapixDevice, ct);
    }

    public async Task RestoreSettingsAsync(Device device, System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      await maintenanceClient.RestoreSettingsAsync(vapixDevice, ct);
    }
  }

  internal class HttpConnectivityClientWrapper : IHttpConnectivityClientWrapper
  {
    private readonly IToVapixDeviceConverter toVapixDeviceConverter;
    private readonly IHttpConnectivityClient httpConnectivityClient;

    public HttpConnectivityClientWrapper(IToVapixDeviceConverter toVapixDeviceConverter, IHttpConnectivityClient httpConnectivityClient)
    {
      this.toVapixDeviceConverter = toVapixDeviceConverter;
      this.httpConnectivityClient = httpConnectivityClient;
    }

    public async Task<HttpConnectivity> GetConnectivityAsync(Device device, UserGroup userGroup, System.TimeSpan timeout,
      System.Threading.CancellationToken ct)
    {
      // The device, user group, timeout and token pass straight through, and the HttpConnectivity
      // result is returned as the client gives it.
      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      return await httpConnectivityClient.GetConnectivityAsync(vapixDevice, userGroup, timeout, ct);
    }
  }

  internal class ServerReportClientWrapper : IServerReportClientWrapper
  {
    private readonly IServerReportClient serverReportClient;
    private readonly IToVapixDeviceConverter toVapixDeviceConverter;

    public ServerReportClientWrapper(IServerReportClient serverReportClient, IToVapixDeviceConverter toVapixDeviceConverter)
    {
      this.serverReportClient = serverReportClient;
      this.toVapixDeviceConverter = toVapixDeviceConverter;
    }

    public async Task<string> GenerateServerReportAsync(Device device, System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      // The report text is returned as the client produces it, with no parsing here.
      return await serverReportClient.GenerateServerReportAsync(vapixDevice, ct);
    }
  }
}
