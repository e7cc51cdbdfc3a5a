/*
 * Describes one device in a running session and turns it into the list of cameras it exposes.
 * Equality and hashing use only the serial number, so two values with different ids or video
 * sources still compare equal. CreateCameras chooses between a count-based list and the reported
 * video source inventory, depending on the flag captured at construction. Create copies every
 * field it needs from a StartSessionDevice.
 */
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Common;
using Telvonex.Core.Contracts;
using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Session
{
    /// <summary>
    /// Represents a device participating in an runtime session.
    /// This type is shallow (immutable).
    /// </summary>
    public readonly struct SessionDevice
    {
        /// <summary>
        /// Selects the CreateCameras branch: false numbers the cameras from VideoSourceCount, and
        /// true uses the indexes in VideoSources.
        /// </summary>
        private readonly bool videoSourceInventoryEnabled;

        public SessionDevice(DeviceId id,
            SerialNumber serialNumber,
            string agentId,
            ProductType productType,
            IImmutableList<CameraCompanion.Devices.VideoSources.VideoSourceModel> videoSources,
            int videoSourceCount,
            bool videoSourceInventoryEnabled)
        {
            agentId.RequiresNotNullOrWhiteSpace();
            // A negative count is rejected here because CreateCameras uses it as both a builder
            // capacity and a loop bound.
            Telvonex.Core.Contracts.Parameter.Requires(videoSourceCount >= 0);

            Id = id;
            SerialNumber = serialNumber;
            AgentId = agentId;
            ProductType = productType;
            VideoSources = videoSources;
            VideoSourceCount = videoSourceCount;
            this.videoSourceInventoryEnabled = videoSourceInventoryEnabled;
        }

        /// <summary>
        /// The Device Id.
        /// </summary>
        public DeviceId Id { get; }

        /// <summary>
        /// The Device's Serial Number.
        /// </summary>
        public SerialNumber SerialNumber { get; }

        /// <summary>
        /// The Agent ID.
        /// </summary>
        public string AgentId { get; }

        /// <summary>
        /// The Product Type.
        /// </summary>
        public ProductType ProductType { get; }

        public int VideoSourceCount { get; }
        public IImmutableList<CameraCompanion.Devices.VideoSources.VideoSourceModel> VideoSources { get; }

        public static bool operator ==(SessionDevice left, SessionDevice right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SessionDevice left, SessionDevice right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Only SerialNumber is compared, matching GetHashCode, so sets and dictionaries treat
        /// devices with the same serial number as one entry.
        /// </summary>
        public bool Equals(SessionDevice other)
        {
            return SerialNumber == other.SerialNumber;
        }

        public override bool Equals(object obj)
        {
            return obj is SessionDevice other && Equals(other);
        }

        public override int GetHashCode()
        {
            return SerialNumber.GetHashCode();
        }

        public IImmutableList<Cameras.Camera> CreateCameras()
        {
            if (!videoSourceInventoryEnabled)
            {
                // The capacity equals the number of items the loop adds, which MoveToImmutable
                // requires; a count of 3 gives cameras with indexes 0, 1 and 2.
                var cameras = ImmutableArray.CreateBuilder<Cameras.Camera>(VideoSourceCount);

                for (uint i = 0; i < VideoSourceCount; i++)
                {
                    cameras.Add(new Cameras.Camera(SerialNumber, i));
                }

                return cameras.MoveToImmutable();
            }
            else
            {
                // Lambdas in a struct cannot capture this, so the serial number is copied to a
                // local first. Camera indexes come from each source's Index rather than its list
                // position, so gaps such as 0 and 2 are kept.
                var serialNumber = SerialNumber;
                return VideoSources
                    .Select(vs => new Cameras.Camera(serialNumber, (uint)vs.Index))
                    .ToImmutableArray();
            }
        }
        
        /// <summary>
        /// A negative VideoSourceCount or blank AgentId in the input throws here through the
        /// constructor checks.
        /// </summary>
        public static SessionDevice Create(StartSessionDevice startSessionDevice)
        {
            return new SessionDevice(
                startSessionDevice.Id,
                startSessionDevice.SerialNumber,
                startSessionDevice.AgentId,
                startSessionDevice.ProductType,
                startSessionDevice.VideoSources,
                startSessionDevice.VideoSourceCount,
                startSessionDevice.VideoSourceInventoryEnabledSetting);
        }
    }
}
