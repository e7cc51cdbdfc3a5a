/*
 * Firmware release track, latest or long-term support, with Latest as default.
 */
namespace NorraRia.Firmware
{
    public enum FirmwareTrack
    {
        Latest,
        LongTermSupport
    }
}
