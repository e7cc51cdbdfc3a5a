/*
 * Carries WebRTC data. OnboardDto is the settable shape serialized into the onboarding request
 * body, and WebRtcVersionDto pairs a device's installed and available versions as returned by the
 * version query.
 */
using System;

namespace NorraRia.WebRtc
{
    public sealed class OnboardDto
    {
        public string DeviceId { get; set; }
        public string OrganizationId { get; set; }
        public string SiteId { get; set; }
        public string Track { get; set; }
        public string ProxyServer { get; set; }
    }

    public sealed class WebRtcVersionDto
    {
        public WebRtcVersionDto(Version installedVersion, Version availableVersion)
        {
            InstalledVersion = installedVersion;
            AvailableVersion = availableVersion;
        }

        public Version InstalledVersion { get; }
        public Version AvailableVersion { get; }
    }
}
