/*
 * Builds the stream storage description for a camera that records to a recorder picked in the
 * wizard. It combines the recorder's serial number and disk capability flag, the given name, the
 * IPv6 details and the retention time with newly made credentials. Each call generates a new
 * password, so two calls for the same camera give different credentials.
 */
using System.Net;

using Telvonex.Core.Contracts;

using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr;

using Common;
using Common.Security;

namespace CameraCompanion.Devices.Storage.Private
{
    internal class StreamStorageFactory : IStreamStorageFactory
    {
        private const string StreamStorageUserName = "StreamStorage";
        private const int PasswordLength = 64;
        private const int NonAlphaNumericCharacters = 23;

        private readonly ISecurePasswordGenerator securePasswordGenerator;

        public StreamStorageFactory(ISecurePasswordGenerator securePasswordGenerator)
        {
            this.securePasswordGenerator = securePasswordGenerator;
        }

        public StreamStorageInfo Create(SelectableNvr wizardNvr, Ipv6Info ipv6Info, string nvrName, string cameraSerialNumber, int? retentionTimeInDays)
        {
            Parameter.RequiresNotNull(wizardNvr);
            Parameter.RequiresNotNull(ipv6Info);
            // Only the recorder, IPv6 info and camera serial number are checked; nvrName and
            // retentionTimeInDays are passed through unchecked and may be null.
            Parameter.RequiresNotNullOrWhiteSpace(cameraSerialNumber);

            // The recorder object decides from the camera's serial number whether the camera is
            // already installed on it.
            var isDeviceInstalledOnNvr = wizardNvr.IsDeviceInstalledOnNvr(cameraSerialNumber);

            return new StreamStorageInfo(wizardNvr.NvrDevice.SerialNumber, nvrName, ipv6Info, isDeviceInstalledOnNvr, cameraSerialNumber, CreateCredentials(), 
                wizardNvr.NvrCapabilitiesInfo.SupportsDiskCgi, retentionTimeInDays);
        }

        private NetworkCredential CreateCredentials()
        {
            // The user name is the fixed StreamStorage constant; the generator receives
            // PasswordLength as the length and NonAlphaNumericCharacters as its second argument.
            return new NetworkCredential(StreamStorageUserName, securePasswordGenerator.CreateSecurePassword(PasswordLength, NonAlphaNumericCharacters));
        }
    }
}
