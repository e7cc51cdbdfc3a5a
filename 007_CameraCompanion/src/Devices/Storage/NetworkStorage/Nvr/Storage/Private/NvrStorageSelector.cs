/*
 * Assigns recorder storage to a camera in the setup wizard. It first looks for a recorder that
 * already has the camera installed. Failing that, it looks for a recorder whose switch the camera
 * is connected to, provided any needed pairing can happen and the recorder has free slots. The
 * storage information is then stored on the camera as a SimpleStorageProvider. When neither kind
 * of recorder matches, the camera's provider is left unchanged.
 */
using System.Collections.Immutable;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.SetupWizard;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Private
{
    [SingleInstance]
    internal class NvrStorageSelector : IStorageSelectorPlugin
    { 
        private readonly IStreamStorageFactory streamStorageFactory;

        public NvrStorageSelector(IStreamStorageFactory streamStorageFactory)
        {
            this.streamStorageFactory = streamStorageFactory;
        }

        public StorageTypePriority Priority => StorageTypePriority.Nvr;

        public void SetStorageInformation(WizardCamera wizardCamera, IImmutableList<WizardNvr> wizardNvrs)
        {
            var deviceSerialNumber = wizardCamera.SerialNumber;
            // An existing installation takes precedence, and on that path the pairing and
            // free-slot checks are not applied.
            if (TryAssignAlreadyConfiguredNvr(wizardCamera, wizardNvrs, out var alreadyConfigured))
            {
                Log.Info($"Assigned storage {deviceSerialNumber}, already configured on {alreadyConfigured.SerialNumber}.");
                return;
            }

            if (TryAssignDirectlyConnected(wizardCamera, wizardNvrs, out var directlyConnected))
            {
                Log.Info($"Assigned storage {deviceSerialNumber}, directly connected to {directlyConnected.SerialNumber}.");
            }
        }

        private bool TryAssignAlreadyConfiguredNvr(WizardCamera wizardCamera, IEnumerable<WizardNvr> wizardNvrs,
            out WizardNvr wizardNvr)
        {
            var deviceSerialNumber = (string)wizardCamera.SerialNumber;
            // When several recorders report the camera as installed, the first one in list order
            // wins.
            wizardNvr = wizardNvrs.FirstOrDefault(nvr => nvr.NvrInfo.IsDeviceInstalledOnNvr(deviceSerialNumber));

            if (wizardNvr != null)
            {
                SetStorageInformation(wizardCamera, deviceSerialNumber, wizardNvr);
            }

            return wizardNvr != null;
        }

        private bool TryAssignDirectlyConnected(WizardCamera wizardCamera, IEnumerable<WizardNvr> wizardNvrs, out WizardNvr nvr)
        {
            nvr = null;

            var deviceSerialNumber = (string)wizardCamera.SerialNumber;
            // Only the first recorder reporting the camera on its switch is considered; a later
            // match is not tried if this one fails the checks.
            var directlyConnected =  wizardNvrs.FirstOrDefault(n => n.NvrInfo.IsDeviceConnectedToSwitch(deviceSerialNumber));

            if (directlyConnected is null)
            {
                return false;
            }

            // Pairing is checked only for cameras that require it, using the recorder's disk CGI
            // support as input.
            if (wizardCamera.RequirePairing && wizardCamera.CanPair(directlyConnected.NvrInfo.NvrCapabilitiesInfo.SupportsDiskCgi) != SetupWizard.Storage.PairingStatus.Ok)
            {
                Log.Info($"{deviceSerialNumber} requires pairing, but cannot be paired to recorder {directlyConnected}.");
                return false;
            }

            if (!directlyConnected.NvrInfo.HasFreeSlots)
            {
                Log.Info($"{deviceSerialNumber} cannot be added. {directlyConnected} has no free slots.");
                return false;
            }

            SetStorageInformation(wizardCamera, deviceSerialNumber, directlyConnected);
            nvr = directlyConnected;

            return true;
        }

        /// <summary>
        /// Stream storage from the factory is used when the camera requires pairing or the recorder
        /// supports disk CGI. Otherwise the recorder info is cast to SelectableNvr so that
        /// NvrDeviceStorageInfo can read the camera's device entry and capacity from it.
        /// </summary>
        private void SetStorageInformation(WizardCamera wizardCamera, string deviceSerialNumber, WizardNvr nvrForDevice)
        {
            IStorageInformation storageInfo = wizardCamera.RequirePairing || nvrForDevice.NvrInfo.NvrCapabilitiesInfo.SupportsDiskCgi
                ? streamStorageFactory.Create(nvrForDevice.NvrInfo, nvrForDevice.NvrInfo.Ipv6Info, nvrForDevice.Name, (string)wizardCamera.SerialNumber)
                : new NvrDeviceStorageInfo((SelectableNvr)nvrForDevice.NvrInfo, nvrForDevice.Name, (SerialNumber)deviceSerialNumber);
            wizardCamera.StorageInformationProvider = new SimpleStorageProvider(storageInfo);
        }
    }
}
