// Stand-in for the maker's Vapix API (Telvonex.Vapix.Applications): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Applications
{
    public class CameraApplicationV2
    {
        public CameraApplicationV2(string name, string niceName, string version, ApplicationStatus status, string applicationId = null)
        {
            this.Name = name;
            this.NiceName = niceName;
            this.Version = version;
            this.Status = status;
            this.ApplicationId = applicationId ?? name;
        }

        public string ApplicationId { get; }

        public string Name { get; }

        public string NiceName { get; }

        public string Version { get; }

        public ApplicationStatus Status { get; internal set; }
    }

    public enum ApplicationStatus
    {
        Stopped,
        Running
    }

    public enum ApplicationUploadResult
    {
        Success
    }

    public enum ApplicationControlResult
    {
        Success,
        Error,
        ApplicationAlreadyRunning,
        ApplicationNotFound,
        ApplicationNotRunning,
        CouldNotStartApplication
    }

    public class LicenseKeyUploadResult
    {
    }

    public interface IApplicationClient
    {
        Task<IEnumerable<CameraApplicationV2>> ListInstalledApplicationsV2Async(VapixDevice device, CancellationToken ct);

        Task<ApplicationControlResult> RemoveApplicationAsync(VapixDevice device, string applicationName, CancellationToken ct);

        Task<ApplicationControlResult> StartApplicationAsync(VapixDevice device, string applicationName, CancellationToken ct);

        Task<ApplicationControlResult> StopApplicationAsync(VapixDevice device, string applicationName, CancellationToken ct);

        Task<LicenseKeyUploadResult> UploadAndInstallLicenseKeyAsync(VapixDevice device, Stream licenseKey, string applicationName, CancellationToken ct);

        Task<ApplicationUploadResult> UploadApplicationAsync(VapixDevice device, Func<Stream> applicationStreamProvider, CancellationToken ct);
    }

    internal class ApplicationClient : IApplicationClient
    {
        public Task<IEnumerable<CameraApplicationV2>> ListInstalledApplicationsV2Async(VapixDevice device, CancellationToken ct)
        {
            var apps = DeviceHost.Authorized(device).Items<CameraApplicationV2>("Applications");
            lock (apps)
            {
                return Task.FromResult<IEnumerable<CameraApplicationV2>>(apps.ToList());
            }
        }

        public Task<ApplicationControlResult> RemoveApplicationAsync(VapixDevice device, string applicationName, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            var apps = state.Items<CameraApplicationV2>("Applications");
            lock (apps)
            {
                DeploymentAgent.Stop(state, applicationName);
                return Task.FromResult(apps.RemoveAll(a => a.Name == applicationName) > 0 ? ApplicationControlResult.Success : ApplicationControlResult.ApplicationNotFound);
            }
        }

        public Task<ApplicationControlResult> StartApplicationAsync(VapixDevice device, string applicationName, CancellationToken ct)
        {
            return Task.FromResult(this.Switch(device, applicationName, ApplicationStatus.Running, ApplicationControlResult.ApplicationAlreadyRunning));
        }

        public Task<ApplicationControlResult> StopApplicationAsync(VapixDevice device, string applicationName, CancellationToken ct)
        {
            return Task.FromResult(this.Switch(device, applicationName, ApplicationStatus.Stopped, ApplicationControlResult.ApplicationNotRunning));
        }

        /// <summary>Keeps the key's text; the stream stays open, as the caller owns it.</summary>
        public Task<LicenseKeyUploadResult> UploadAndInstallLicenseKeyAsync(VapixDevice device, Stream licenseKey, string applicationName, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            using (var reader = new StreamReader(licenseKey, leaveOpen: true))
            {
                state.Save("LicenseKey:" + applicationName, reader.ReadToEnd());
            }

            return Task.FromResult(new LicenseKeyUploadResult());
        }

        /// <summary>Takes the package: a package in the stand-ins' layout is installed (stopped), any other upload only noted.</summary>
        public Task<ApplicationUploadResult> UploadApplicationAsync(VapixDevice device, Func<Stream> applicationStreamProvider, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            using (var stream = applicationStreamProvider())
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                state.Record($"UploadApplicationAsync({bytes.Length} bytes)");
                Packages.Install(state, bytes.ToArray());
            }

            return Task.FromResult(ApplicationUploadResult.Success);
        }

        private ApplicationControlResult Switch(VapixDevice device, string applicationName, ApplicationStatus status, ApplicationControlResult already)
        {
            var apps = DeviceHost.Authorized(device).Items<CameraApplicationV2>("Applications");
            lock (apps)
            {
                var app = apps.FirstOrDefault(a => a.Name == applicationName);
                if (app == null)
                {
                    return ApplicationControlResult.ApplicationNotFound;
                }

                if (app.Status == status)
                {
                    return already;
                }

                app.Status = status;
                if (status == ApplicationStatus.Running)
                {
                    DeploymentAgent.Start(DeviceHost.Of(device), applicationName);
                }
                else
                {
                    DeploymentAgent.Stop(DeviceHost.Of(device), applicationName);
                }

                return ApplicationControlResult.Success;
            }
        }
    }
}
