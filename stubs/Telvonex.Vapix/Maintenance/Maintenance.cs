// Stand-in for the maker's Vapix API (Telvonex.Vapix.Maintenance): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Maintenance
{
    public class HttpConnectivity
    {
        public HttpConnectivity(bool isConnectable, bool isAuthorized, bool isCertificateError, string serialNumber)
        {
            this.IsConnectable = isConnectable;
            this.IsAuthorized = isAuthorized;
            this.IsCertificateError = isCertificateError;
            this.SerialNumber = serialNumber;
        }

        public bool IsConnectable { get; }

        public bool IsAuthorized { get; }

        public bool IsCertificateError { get; }

        public string SerialNumber { get; }
    }

    public interface IMaintenanceClient
    {
        Task RestartAsync(VapixDevice device, CancellationToken ct);

        Task RestoreSettingsAsync(VapixDevice device, CancellationToken ct);
    }

    internal class MaintenanceClient : IMaintenanceClient
    {
        public Task RestartAsync(VapixDevice device, CancellationToken ct)
        {
            DeviceHost.Authorized(device).Restart();
            return Task.CompletedTask;
        }

        public Task RestoreSettingsAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"RestoreSettingsAsync()");
            return Task.CompletedTask;
        }
    }

    public interface IServerReportClient
    {
        Task<string> GenerateServerReportAsync(VapixDevice device, CancellationToken ct);
    }

    internal class ServerReportClient : IServerReportClient
    {
        /// <summary>The device's parameters, one name=value a line.</summary>
        public Task<string> GenerateServerReportAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            lock (state)
            {
                return Task.FromResult(string.Join(Environment.NewLine, state.Parameters.Select(p => $"{p.Key}={p.Value}")));
            }
        }
    }

    public interface IHttpConnectivityClient
    {
        Task<HttpConnectivity> GetConnectivityAsync(VapixDevice device, Param.UserGroup userGroup, TimeSpan timeout, CancellationToken ct);
    }

    internal class HttpConnectivityClient : IHttpConnectivityClient
    {
        /// <summary>Any known device is reached unless it is restarting; it is authorized when it holds the caller's credentials.</summary>
        public Task<HttpConnectivity> GetConnectivityAsync(VapixDevice device, Param.UserGroup userGroup, TimeSpan timeout, CancellationToken ct)
        {
            var state = DeviceHost.Of(device);
            bool authorized;
            try
            {
                DeviceHost.Authorized(device);
                authorized = true;
            }
            catch (Exception e) when (e is InvalidCredentialsException || e is UserSetupRequiredException || e is NoContactException)
            {
                authorized = false;
            }

            lock (state)
            {
                state.Parameters.TryGetValue("Properties.System.SerialNumber", out var serialNumber);
                return Task.FromResult(new HttpConnectivity(!state.IsRestarting, authorized, false, serialNumber));
            }
        }
    }
}
