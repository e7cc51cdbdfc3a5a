/*
 * Immutable result passed between the WebRTC wizard pages, pairing the current site with the
 * devices picked for installation. With builds a new result rather than changing this one, so a
 * page can swap the device list while keeping the site.
 */
using System.Collections.Immutable;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using JetBrains.Annotations;
using CameraCompanion.Sites;
using CameraCompanion.Wizard;

namespace CameraCompanion.Configuration.WebRtc.WebRtcWizard.Private
{
    internal sealed class InstallWebRtcConfigurationResult : IConfigurationResult
    {
        public InstallWebRtcConfigurationResult()
        {
        }

        public InstallWebRtcConfigurationResult([NotNull] Site site, [NotNull] IImmutableList<IWebRtcDeviceViewModel> devices)
        {
            Site = site;
            Devices = devices;
        }

        [NotNull]
        public Site Site
        {
            get;
        }

        [NotNull]
        public IImmutableList<IWebRtcDeviceViewModel> Devices
        {
            get;
        }

        public InstallWebRtcConfigurationResult With(
            With<IImmutableList<IWebRtcDeviceViewModel>> devices = default)
        {
            // Site is always carried over; only the device list can differ, taken from the
            // argument or, through Or, the current one.
            return new InstallWebRtcConfigurationResult(Site, devices.Or(Devices));
        }
    }
}
