/*
 * Shared logic for installer plugins that handle one storage-information type T tied to an NVR.
 * Cameras whose provider does not hold T are ignored. The rest are grouped by the NVR built from
 * their stored serial, and the subclass installs each group concurrently. The subclasses'
 * per-camera results are flattened into one list. A static helper builds failed results for a
 * subclass to return when a whole group cannot be prepared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.DependencyInjection;
using Telvonex.Core.Contracts;
using CameraCompanion.SetupWizard;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation.Private
{
    internal abstract class NvrStorageInstallerPluginBase<T> : INvrStorageInstallerPlugin where T : IStorageInformationWithNvrDevice
    {
        private readonly IDeviceFactory deviceFactory;

        public NvrStorageInstallerPluginBase(IDeviceFactory deviceFactory)
        {
            this.deviceFactory = deviceFactory;
        }

        /// <summary>
        /// This is called once per NVR group with only that NVR's cameras, and it is expected to
        /// return one result per camera it handles.
        /// </summary>
        protected abstract Task<IEnumerable<CameraInstallResult>> InstallStoragePerNvrAsync(IEnumerable<WizardCamera> camerasToBeInstalledOnThisNvr, CancellationToken ct);

        public IEnumerable<Device> GetAffectedNvrDevices(IEnumerable<WizardCamera> cameras)
        {
            cameras.RequiresNotNull();

            // Duplicate NVRs are removed by Device equality. For example, three cameras on two NVR
            // serials yield two devices.
            return cameras
                   .Where(camera => camera.StorageInformationProvider.Is<T>())
                   .Select(camera => (T)camera.StorageInformationProvider.Get())
                   .Select(storage => deviceFactory.Create(storage.NvrSerialNumber))
                   .Distinct();
        }

        public async Task<IEnumerable<CameraInstallResult>> InstallAsync(IEnumerable<WizardCamera> cameras, CancellationToken ct)
        {
            // The group key is a Device created from the serial, so cameras land in the same group
            // only if the created devices compare equal. ToList runs the filter once, before any
            // task starts.
            var grouping = cameras
                           .Where(camera => camera.StorageInformationProvider.Is<T>())
                           .GroupBy(camera => deviceFactory.Create(((T)camera.StorageInformationProvider.Get()).NvrSerialNumber))
                           .ToList();

            var installationTasks = new List<Task<IEnumerable<CameraInstallResult>>>();
            foreach (var pair in grouping)
            {
                installationTasks.Add(InstallStoragePerNvrAsync(pair, ct));
            }

            return (await Task.WhenAll(installationTasks)).SelectMany(c => c);
        }

        /// <summary>
        /// Only cameras holding T get a failed result, with the same message for each one. Other
        /// cameras in the input produce nothing.
        /// </summary>
        internal static IEnumerable<CameraInstallResult> CreateFailedInstallResults(IEnumerable<WizardCamera> cameras)
        {
            cameras.RequiresNotNull();

            var failed = new List<CameraInstallResult>();
            foreach (var camera in cameras.Where(camera => camera.StorageInformationProvider.Is<T>()))
            {
                failed.Add(new CameraInstallResult(camera, new FailedStorageInfo("Failed to prepare storage")));
            }

            return failed;
        }
    }
}
