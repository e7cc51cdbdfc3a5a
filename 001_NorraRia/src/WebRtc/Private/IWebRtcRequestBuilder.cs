/*
 * Request shapes for WebRTC: onboarding from a DTO, and versions by device and track.
 */
using NorraRia.Common;

namespace NorraRia.WebRtc.Private
{
    internal interface IWebRtcRequestBuilder
    {
        Request BuildOnboardWebRtcRequest(OnboardDto onboardDto);

        Request BuildInstalledAndAvailableVersionWebRtcRequest(string deviceId, string track);
    }
}
