using System.Collections.Generic;
using CameraCompanion.Devices.ProductInfo;
using Common;
using Telvonex.Core;

namespace CameraCompanion.OfflineMode.Private.OfflineSites.Model
{
    /// <summary>
    /// A device of an offline site with what is needed to reach it without the cloud: address,
    /// local user and certificate thumbprint, and the devices that provide its video and
    /// recordings.
    /// </summary>
    internal sealed class OfflineDevice
    {
        public OfflineDevice(
            string id,
            SerialNumber serialNumber,
            string name,
            string address,
            string model,
            string firmwareVersion,
            string folderId,
            int? videoSourceCount,
            ProductType productType,
            string username,
            string password,
            string certificateThumbprint,
            string videoSourceProvider,
            string recordedVideoProvider,
            OfflineVideoSource[] videoSources)
        {
            Id = id;
            SerialNumber = serialNumber;
            Name = name;
            Address = address;
            Model = model;
            FirmwareVersion = firmwareVersion;
            FolderId = folderId;
            VideoSourceCount = videoSourceCount;
            ProductType = productType;
            Username = username;
            Password = password;
            CertificateThumbprint = certificateThumbprint;
            VideoSourceProvider = videoSourceProvider;
            RecordedVideoProvider = recordedVideoProvider;
            VideoSources = videoSources;
        }

        public string Id { get; }

        public SerialNumber SerialNumber { get; }

        public string Name { get; }

        public string Address { get; }

        public string Model { get; }

        public string FirmwareVersion { get; }

        public string FolderId { get; }

        public int? VideoSourceCount { get; }

        public ProductType ProductType { get; }

        public string Username { get; }

        public string Password { get; }

        public string CertificateThumbprint { get; }

        /// <summary>
        /// Id of the device that provides this device's video, or null.
        /// </summary>
        public string VideoSourceProvider { get; }

        /// <summary>
        /// Id of the device that holds this device's recordings, or null.
        /// </summary>
        public string RecordedVideoProvider { get; }

        public OfflineVideoSource[] VideoSources { get; }

        /// <summary>
        /// A copy with the given values; id, serial number, model and product type stay.
        /// </summary>
        public OfflineDevice With(
            With<string> name = default,
            With<string> address = default,
            With<string> firmwareVersion = default,
            With<string> folderId = default,
            With<int?> videoSourceCount = default,
            With<string> username = default,
            With<string> password = default,
            With<string> certificateThumbprint = default,
            With<string> videoSourceProvider = default,
            With<string> recordedVideoProvider = default,
            With<OfflineVideoSource[]> videoSources = default)
        {
            return new OfflineDevice(
                Id,
                SerialNumber,
                name.Or(Name),
                address.Or(Address),
                Model,
                firmwareVersion.Or(FirmwareVersion),
                folderId.Or(FolderId),
                videoSourceCount.Or(VideoSourceCount),
                ProductType,
                username.Or(Username),
                password.Or(Password),
                certificateThumbprint.Or(CertificateThumbprint),
                videoSourceProvider.Or(VideoSourceProvider),
                recordedVideoProvider.Or(RecordedVideoProvider),
                videoSources.Or(VideoSources));
        }
    }
}
