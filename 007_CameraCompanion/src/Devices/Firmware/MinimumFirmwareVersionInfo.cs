/*
 * Pairs two minimum firmware versions, one for devices with ComAgent support and one for devices
 * without it.
 */
namespace CameraCompanion.Devices.Firmware
{
    using System;
    using Telvonex.Core.Contracts;

    internal sealed class MinimumFirmwareVersionInfo
    {
        public MinimumFirmwareVersionInfo(Version withComAgentSupport, Version withoutComAgentSupport)
        {
            // Only the with-support version is required; the other may be null.
            Parameter.RequiresNotNull(withComAgentSupport);
            WithComAgentSupport = withComAgentSupport;
            WithoutComAgentSupport = withoutComAgentSupport;
        }

        public Version WithComAgentSupport { get; }

        public Version WithoutComAgentSupport { get; }
    }
}
